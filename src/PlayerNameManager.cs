/*
 * Manages the player's display name. On enable it shows the saved name or saves a generated one,
 * and it replaces a generated name with the Play Games player name when that arrives. It also
 * validates names typed into the input field. Every accepted name is stored in PlayerPrefs and
 * pushed to cloud storage, and a rejected entry is refilled from the cloud copy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Portable.Singletons;
using GALMEZA.Services.PlayServices;

public class PlayerNameManager : MonoBehaviour
{
    public const string DEFAULT_PLAYER_NAME = "Player";
    public const string NAME_KEY = "PLAYER_NAME";
    public InputField InputField;
    private bool _nameIsGenerated;

    private void OnEnable()
    {
        SetDefaults();
        GALMEZA.Services.PlayServices.GoogleServicesManager.OnConnect += ListenGooglePlayServiciesConnect;
        GooglePlayManager.OnPlayerDataRecived += ListenPlayer;
    }

    private void OnDisable()
    {
        GALMEZA.Services.PlayServices.GoogleServicesManager.OnConnect -= ListenGooglePlayServiciesConnect;
        GooglePlayManager.OnPlayerDataRecived -= ListenPlayer;
    }

    private void ListenPlayer(GooglePlayerTemplate obj)
    {
        if ((!PlayerPrefs.HasKey(NAME_KEY)) || _nameIsGenerated)
        {
            InputField.text = obj.name;
            SetName(obj.name);
        }
    }

    public string GetPreseted()
    {
        // Generated names are "Player" plus a number from 100000 to 999998, since Random.Range's
        // integer upper bound is exclusive.
        return PlayerPrefs.GetString(NAME_KEY,  DEFAULT_PLAYER_NAME + UnityEngine.Random.Range(100000, 999999));
    }

    /// <summary>
    /// Saves the default at once, so NAME_KEY always exists after enable; a generated default may still
    /// be replaced by the Play Games name in ListenPlayer.
    /// </summary>
    private void SetDefaults()
    {
        // The flag is captured before SetName writes the key and restored afterwards, because
        // SetName clears it.
        bool generated = !PlayerPrefs.HasKey(NAME_KEY);
        var defaultName =  GetPreseted();
        InputField.text = defaultName;
        SetName(defaultName);
        _nameIsGenerated = generated;

    }

    private void ListenGooglePlayServiciesConnect(bool state)
    {
        if (PlayerPrefs.HasKey(NAME_KEY))
        {
            InputField.text = PlayerPrefs.GetString(NAME_KEY);
        }
    }

    private void Load()
    {
        AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.LoadData(NAME_KEY, LoadResult);
    }


    private void LoadResult(GP_Snapshot result)
    {

        if ((result != null))
        {
            // Decodes with Encoding.Default, matching how SetName encodes the saved name.
            InputField.text = System.Text.Encoding.Default.GetString(result.bytes);
        }
        else
        {
            InputField.text = "BAD CONNECTION";
        }
    }


    public void Check(InputField inputField)
    {
        string text = inputField.text;
        // Any character that is not a letter or digit, or a total length over 12, rejects the
        // entry at the first character; an empty entry skips the loop and is saved.
        for (int i = 0; i < inputField.text.Length; i++)
        {
            if (!char.IsLetterOrDigit(inputField.text, i) || text.Length > 12)
            {
                InputField.text = "WRONG INPUT";
                Debug.Log("Wrong Name");
                Load();
                return;
            }
        }
        SetName(text);
    }
    
    public void SetName(string name)
    {
        _nameIsGenerated = false;
        PlayerPrefs.SetString(NAME_KEY,name);
        AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.SaveData(NAME_KEY, System.Text.Encoding.Default.GetBytes(name));
    }


}
