/*
 * Loads a Unity object of type T by asset key and language.
 */
using System;
using UnityEngine;

namespace SmartLocalization
{
    internal interface ILocalizedAssetLoader
    {
        T LoadAsset<T>(string assetKey, string languageCode) where T : UnityEngine.Object;
    }
}
