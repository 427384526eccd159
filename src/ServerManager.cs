/*
 * Holds the content server address and forwards the chosen slot to SaveController.GlobalSaveId.
 * IsInited is true when the address is non-empty and the global save id is not 99; for example,
 * after Initialize(2) it is true.
 */
using System;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;

public class ServerManager : SingletonMonoBehaviour<ServerManager>
{
    public const string OS = "Android";

    public const string BUNDLE_INDIFICATOR = "com.samplestudio.survival.clans";
    public static bool IsInited
    {
        get
        {
            // The id 99 is the only value checked against, so any other id counts as initialized.
            return !String.IsNullOrEmpty(ActiveServer) && SaveController.GlobalSaveId != 99 ? true : false;
        }
    }

    [ContextMenu("Debug")]
    public void ToConsole()
    {
        Debug.Log("[ServerManager] IsInitialized " + IsInited);
        Debug.Log("[ServerManager] ActiveServer " + ActiveServer);
    }

    public static string _activeServer = "http://game-cdn.example";
    public static string ActiveServer
    {
        get
        {
            return _activeServer;
        }
    }

    public void Initialize(int id)
    {
        SaveController.GlobalSaveId = id;
    }
}
