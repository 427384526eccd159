/*
 * Lets code call texture.LoadImage(bytes) as an extension method, forwarding it to
 * ImageConversion.LoadImage.
 */
using UnityEngine;

namespace UnityEngine
{
    public static class EditorExtensions
    {
        public static bool LoadImage(this Texture2D texture, byte[] data)
        {
            return ImageConversion.LoadImage(texture, data);
        }
    }
}
