/*
 * Save slot selection screen. The chosen slot is stored in PlayerPrefs under DEFAULT_SERVER,
 * defaulting to 1. When enabled, it marks the matching button and shows, on each button, the save
 * time of slot i + 1. Connect hides the screen and passes the slot to ServerManager, which sets it
 * as the global save id.
 */
using UnityEngine;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.Singletons;
public class ServerChooseUIController : UIController
{
    public GameObject panel;

    public GameButton[] GameButtons;

    public const string DEFAULT_SERVER_KEY = "DEFAULT_SERVER";

    /// <summary>
    /// Every assignment is written to PlayerPrefs immediately.
    /// </summary>
    public int DefaultServer
    {
        get { return PlayerPrefs.GetInt(DEFAULT_SERVER_KEY, 1); }
        set { PlayerPrefs.SetInt(DEFAULT_SERVER_KEY, value); }
    }

    protected override void OnEnable()
    {
        // Slots are 1-based: 1 selects GameButtons[0], and a stored 0 or a value above the array
        // length throws IndexOutOfRangeException.
        GameButtons[DefaultServer - 1].state = true;
        UpdateSlots();
    }

    public void UpdateSlots()
    {
        for (int i = 0; i < GameButtons.Length; i++)
        {
            var slot = GameButtons[i];
            var text = slot.GetComponent<DescriptionUIModule>();
            if (text)
            {
                text.SetDescription(SaveController.GetSaveTime(i + 1));
            }
        }
    }

    public void SelectServer(int id)
    {
        DefaultServer = id;
    }
    public void SetServer(int id)
    {
        ServerManager.Instance.Initialize(id);
    }

    public void Connect()
    {
        SetActive(false);
        SetServer(DefaultServer);
    }
}
