/*
 * Hosts the game's popup dialogs, a small and a large GameDialogUIConroller, along with the texts
 * for known error types. It lives in a scene loaded on demand: CreateInstance loads it additively,
 * Awake registers the first instance and hides both dialogs, and Instance falls back to searching
 * the loaded scenes. Callers pick a dialog with GetDialog or fill the small one through
 * DisplayDialog, using GetTitle and GetMessage to turn an ErrorType into text.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using GALMEZA.Patterns;
using GALMEZA.Portable;
using GALMEZA.Portable.UI;
using UnityEngine.SceneManagement;
using GALMEZA.Localization;

public class GameDialog : UIController
{

    #region Statics

    [SerializeField]
    private static GameDialog _instance;

    /// <summary>
    /// Holds the running load coroutine. It is non-null while the scene loads, which blocks a
    /// second load.
    /// </summary>
    private static IEnumerator _creating;

    public static bool HasInstance
    {
        get
        {
            return _instance != null;
        }
    }

    /// <summary>
    /// The coroutine runs on the caller's MonoBehaviour, so it only advances while that object
    /// stays active.
    /// </summary>
    public static void CreateInstance(MonoBehaviour hand, Action onComplete = null)
    {
        if (HasInstance) return;
        if (_creating != null) return;
        _creating = Creating(onComplete);
        hand.StartCoroutine(_creating);
    }

    private static IEnumerator Creating(Action onComplete)
    {
        var operation = SceneManager.LoadSceneAsync("ErrorScene", LoadSceneMode.Additive);
        yield return operation;
        // Two extra frames pass after loading before onComplete, so the scene's objects have run
        // their startup callbacks.
        yield return null;
        yield return null;
        if (onComplete != null)
            onComplete();
        _creating = null;

    }

    public static GameDialog Instance
    {
        get
        {
            // The instance is searched for lazily and cached; it stays null until a GameDialog
            // exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameDialog>();
            }
            return _instance;
        }
    }


    public enum ErrorType
    {
        CantSleep,
        CraftFail,
        Fishing,
        NotEnoughtMoney,
        CantPlace,
        EmptyCraftRecepie,
        HookLosed,
        VideoFailed,
        ShopSure,
        CraftSkip,
        RewardNotReady,
        IslandLoad,
        ServicesNotConnected,
        NotEnoughtCrystalls
    }

    #endregion


    public enum Size
    {
        Large,
        Small
    }

    public GameDialogUIConroller _smallDialog;
    public GameDialogUIConroller _largeDialog;

    /// <summary>
    /// Messages per error type, which SetError later passes through the localization lookup. Types
    /// without an entry, such as NotEnoughtCrystalls, make GetTitle and GetMessage log an error.
    /// </summary>
    Dictionary<ErrorType, string> errorString = new Dictionary<ErrorType, string>()
    {
        {   ErrorType.CantSleep  ,          "You can sleep only at night."                  },
        {   ErrorType.Fishing    ,          "You can't go fishing here."                    },
        {   ErrorType.NotEnoughtMoney ,     "Not enough money!"                             },
        {   ErrorType.CantPlace      ,      "This object should be combined!"               },
        {   ErrorType.CraftFail      ,      "Not enough resources! Do you wanna get it? Ads will be shown!"                                               },
        {   ErrorType.EmptyCraftRecepie,    "Select what you want to craft."                },
        {   ErrorType.HookLosed,            "Fishing failed. You lost a hook."              },
        {   ErrorType.VideoFailed,            "Video failed to load."                              },
        {   ErrorType.ShopSure,             "Are you sure you want to buy this?"            },
        {   ErrorType.CraftSkip,            "Are you sure you want to spend 5 GOLD to skip?" },
        {   ErrorType.RewardNotReady,             "Reward video not yet available."                              },
        {   ErrorType.IslandLoad,             "Island was loaded."                              },
        {   ErrorType.ServicesNotConnected, "Connect with your Google Play Services account to be able to make purchases." }
    };

    void Awake()
    {
        // A second GameDialog does not take the static slot but still hides its own dialogs.
        if (!HasInstance)
        {
            _instance = this;
        }
        _smallDialog.SetActive(false);
        _largeDialog.SetActive(false);
    }

    public GameDialogUIConroller GetDialog(Size size)
    {
        switch (size)
        {
            case Size.Large:
                return _largeDialog;
            case Size.Small:
                return _smallDialog;
        }
        // Reached only for values outside the enum.
        Debug.LogWarning("Not Found!");

        return null;
    }

    /// <summary>
    /// Always fills the small dialog with text and buttons; it does not call SetActive.
    /// </summary>
    public void DisplayDialog(string title, string message, UnityAction action = null, UnityAction canselAction = null)
    {
        _smallDialog.SetError(title, message);
        _smallDialog.SetActions(action, canselAction);
    }

    public string GetTitle(ErrorType error)
    {
        string message = null;
        errorString.TryGetValue(error, out message);
        if (string.IsNullOrEmpty(message))
        {
            Debug.LogError("Cant Get Text By ErrorType: " + error);
        }
        // The title comes from the enum name through InsertSymbol, not from the dictionary; the
        // lookup above only logs a missing entry.
        return error.ToString().InsertSymbol(' ');
    }

    public string GetMessage(ErrorType error)
    {
        string message = null;
        errorString.TryGetValue(error, out message);
        if (string.IsNullOrEmpty(message))
        {
            Debug.LogError("Cant Get Text By ErrorType: " + error);
        }
        // Null when the error type has no entry.
        return message;
    }

}
