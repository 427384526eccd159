using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using GALMEZA.Survival;
using GALMEZA.Portable.UI;
using UnityEngine.Networking;
using GALMEZA.Survival.Boating;
using GALMEZA.Survival.DataBase;
using GALMEZA.Reusable;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Portable.Singletons;
using GALMEZA.Portable.Pool;
using GALMEZA.Services.Analytics;
using GALMEZA.Plugins.Splunk;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.UI;

public class GlobalGameManager : SingletonMonoBehaviour<GlobalGameManager>
{
#if HIDE_ANALYTICS && UNITY_EDITOR
    private const bool IS_EDITOR_TEST = true;
#else
    private const bool IS_EDITOR_TEST = false;
#endif
    private const bool IS_EXTERNAL_TEST = false;

    public static bool IS_TEST => IS_EXTERNAL_TEST;

    public const bool IS_PRODUCTION =
#if UNITY_ANDROID || UNITY_IOS
    true;
#else
    false;
#endif

    public static bool IsCreative = false;
}
