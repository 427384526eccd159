/*
 * Connects the game's save code to Google Play saved games. Strings and ints are turned into bytes
 * and written as snapshots named by the save key. LoadData requests a snapshot by name and parks a
 * callback under that key. Load results and resolved conflicts both go to ProcessCloudSave, which
 * matches the snapshot title to a parked callback, runs it once and drops it. When the list of
 * available saves arrives, callbacks for keys with no save are discarded, and IsActive reports
 * whether any callback is still pending.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using GALMEZA.Portable.Singletons;
using VacuumShaders.MeshMaterializer;
using SA.Common.Pattern;
using System.Text;
using System.Collections.Generic;

public class CloudServicesManager : AutoSingletonMonoBehaviour<CloudServicesManager>
{

    /// <summary>
    /// Event is triggered when the active state changes
    /// </summary>
    public static Action<bool> OnStateChanged;
    /// <summary>
    /// Backing flag for IsActive, recomputed as callbackActions.Count &gt; 0 after each change to
    /// the dictionary.
    /// </summary>
    private bool _isActive;
    public override bool DontDestroy => true;

    /// <summary>
    /// Pending loads keyed by save key, which is also the snapshot title; at most one callback per
    /// key, and each runs once and is then removed.
    /// </summary>
    public Dictionary<string, Action<GP_Snapshot>> callbackActions = new Dictionary<string, Action<GP_Snapshot>>();

    /// <summary>
    /// While this is false, saving returns silently and LoadData only logs a warning.
    /// </summary>
    public bool IsInitialized => Singleton<GooglePlayConnection>.Instance.IsConnected;

    public bool IsActive
    {
        get
        {
            return this._isActive;
        }

        // Raises OnStateChanged on every assignment, even an unchanged value, so listeners can
        // receive the same true or false twice.
        set 
        {
            this._isActive = value;
            if(OnStateChanged!=null)
            OnStateChanged.Invoke(this._isActive);
        }
    }

    //--------------------------------------
    // Public Methods
    //--------------------------------------

    public void SaveData(string saveKey, string data)
    {
        Debug.Log("[CloudSaver] -> " + saveKey + " " + data);
        // Encoding.Default depends on the platform, so the bytes must be decoded with the same
        // encoding when read back.
        SaveData(saveKey, Encoding.Default.GetBytes(data));
    }
    public void SaveData(string saveKey, int data)
    {
        // BitConverter uses the machine's byte order, so 5 becomes 05 00 00 00 on little-endian
        // devices.
        SaveData(saveKey, BitConverter.GetBytes(data));
    }
    public void SaveData(string saveKey, byte[] data)
    {
        // Without a connection nothing is written and the caller is not told.
        if (!IsInitialized)
            return;
        
        Debug.Log("[CloudServicesManager] -> SaveData " + saveKey);
        SA_StatusBar.text = "New  Game SaveGameFiles Requested, Creating new save..";

        // The time comes from TimeManager, formatted month/day/year with a 24-hour clock.
        string description = "Modified: " + TimeManager.CurrentDateTime.ToString("MM/dd/yyyy H:mm:ss");
        var coverImage = new Texture2D(1, 1);

        Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(saveKey,
                                                                           description,
                                                                           coverImage,
                                                                           data, 0);
    }

    private void ListenGameSaveResult(GP_SpanshotLoadResult result)
    {
        if (result.IsSucceeded)
        {
            SA_StatusBar.text = "Games Saved: " + result.Snapshot.meta.Title;
        }
        else
        {
            SA_StatusBar.text = "Games Save Failed";

        }
    }
    /// <summary>
    /// Each subscription to the static events is removed in OnDisable, so a disabled manager gets
    /// no results and re-enabling does not add duplicate handlers.
    /// </summary>
    private void OnEnable()
    {
        GooglePlaySavedGamesManager.ActionGameSaveResult += ListenGameSaveResult;

        GooglePlaySavedGamesManager.ActionGameSaveLoaded += KeyLoaded;
        GooglePlaySavedGamesManager.ActionConflict += ResolveConflicts;
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ListenAvailableKeysLoaded;
    }

    private void OnDisable()
    {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ListenGameSaveResult;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= KeyLoaded;
        GooglePlaySavedGamesManager.ActionConflict -= ResolveConflicts;
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ListenAvailableKeysLoaded;
    }


    //--------------------------------------
    // GPSM Event Listeners
    //--------------------------------------

    private void ResolveConflicts(GP_SnapshotConflict obj)
    {
        // Keeps the snapshot with the later modification timestamp; on a tie the local
        // obj.Snapshot wins.
        var snapshot = obj.ConflictingSnapshot.meta.LastModifiedTimestamp > obj.Snapshot.meta.LastModifiedTimestamp ?
 obj.ConflictingSnapshot : obj.Snapshot;
        Debug.Log("[CloudServicesManager] -> Resolve Conflict : " + snapshot.meta.Title + snapshot.meta.Description);
        obj.Resolve(snapshot);
        // Passing the winner on lets a callback waiting for this title receive the resolved data.
        ProcessCloudSave(snapshot);
    }

    public void ClearCallbacks() {
        callbackActions.Clear();
        IsActive = callbackActions.Count > 0;
    }

    public void LoadData(string key, Action<GP_Snapshot> callback = null)
    {
        if (!IsInitialized)
        {
            Debug.LogWarning("[CloudServicesManager] -> Disconnected! Cant Load Key: " + key);
            return;
        }
        Debug.Log("[CloudServicesManager] -> Loading Saved Games... " + key);
        
        // A second LoadData for a key that is already pending keeps the first callback and drops
        // the new one, but the load is still requested.
        if(callback != null && !callbackActions.ContainsKey(key))
        {
            callbackActions.Add(key, callback);
            IsActive = callbackActions.Count > 0;
        }
        Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(key);
        
    }
    private void KeyLoaded(GP_SpanshotLoadResult result)
    {
        Debug.Log("[CloudServicesManager] KeyLoaded: " + result.Message);
        // A failed load leaves the callback pending until ClearCallbacks runs or
        // ListenAvailableKeysLoaded finds the key absent.
        if (!result.IsSucceeded)
            return;

        ProcessCloudSave(result.Snapshot);
    }
    private void ProcessCloudSave(GP_Snapshot snapshot)
    {
        Debug.Log("[CloudServicesManager] ProcessCloudSave : " + snapshot.meta.Title);
        var title = snapshot.meta.Title;
        // Matching works because SaveData names each snapshot by its save key.
        if(callbackActions.ContainsKey(title))
        {
            callbackActions[title].Invoke(snapshot);
            callbackActions.Remove(title);
            IsActive = callbackActions.Count > 0;
        }
        else
        {
            Debug.Log("[CloudServicesManager] -> ProcessCloudSave : Action Not Found: " + title);
        }
    }
    /// <summary>
    /// While the available list is empty, this starts a load and returns false, so an early call
    /// can report false for a save that exists.
    /// </summary>
    public bool HasData(string saveKey)
    {
        if(Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count == 0)
        {
            LoadAvalibleData();//load savegames if don't exists
            return false;
        }
        return Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Any(x => x.Title == saveKey);
    }
    public void LoadAvalibleData()
    {
        if (!IsInitialized)
            return;
        
        Debug.Log("[CloudServicesManager] -> LoadAvailableSavedGames... ");
        // The list is requested only while it is empty, so a list that is already filled is not
        // reloaded here.
        if (Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count == 0)
        {
            Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
        }
    }
    private void ListenAvailableKeysLoaded(GooglePlayResult res)
    {
        if (res.IsSucceeded)
        {
            // Keys are collected first because removing from callbackActions inside the foreach
            // would throw InvalidOperationException.
            List<string> toRemove = new List<string>();
            foreach (var action in callbackActions)
            {
                // If the list is still empty after loading, HasData requests another load and
                // every pending key is removed.
                if (!HasData(action.Key))
                {
                    toRemove.Add(action.Key);
                }
            }
            foreach (var key in toRemove)
            {
                Debug.Log("[CloudServicesManager] Key Not Avaible: " + key);
                    callbackActions.Remove(key);
                    IsActive = callbackActions.Count > 0;
            }
        }
        else
        {
            // On failure, pending callbacks are left in place.
            AndroidMessage.Create("Warning!", "Cant reach the server.");
        }
    }

    /// <summary>
    /// Lets the flag be flipped from the component's Inspector menu without touching pending
    /// callbacks.
    /// </summary>
    [ContextMenu("SwapActive")]
    void SwapActive() {
        IsActive = !IsActive;
    }
}
