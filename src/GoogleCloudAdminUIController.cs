/*
 * Test hooks for cloud saves: Save writes tempData under tempData_key through
 * CloudServicesManager, and Load requests that key back. OpenUI opens the Google Play saved games
 * screen with at most 5 saves.
 */
using GALMEZA.Survival.SaveLoadModule;
using TouchScript.Utils;
using UnityEngine;

using GALMEZA.Portable.Singletons;

public class GoogleCloudAdminUIController : MonoBehaviour
{
    public string tempData = "TEST_STRING";
    public string tempData_key = "TEST_KEY";

    public void Save()
    {
        AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.SaveData(tempData_key, (tempData));
    }

    public void Load()
    {
        AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.LoadData(tempData_key);
    }

    public void OpenUI()
    {
        var maxSavedGames = 5;

        GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See My Saves", maxSavedGames, true, true);
    }
}
