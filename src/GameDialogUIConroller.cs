/*
 * Fills and shows a single dialog panel. Texts go through localization, and the buttons are
 * rewired on every SetActions call. Showing or hiding always toggles the panel and this object
 * together.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using GALMEZA.Portable.UI;
using GALMEZA.Survival.Person;
using GALMEZA.Localization;
public class GameDialogUIConroller : UIController
{
    [SerializeField]
    private Text _titleText;
    [SerializeField]
    private Text _messageText;
    [SerializeField]
    private Button ActionButton;
    [SerializeField]
    private Button CloseButton;
    [SerializeField]
    private Text CloseText;
    public GameObject Panel;

    public void SetError(string title = "", string message = "")
    {
        // Both strings are used as localization keys, and whatever comes back is shown.
        message = LocalizationManager.GetDialogueLane(message);
        title = LocalizationManager.GetDialogueLane(title);

        _titleText.text = title;
        _messageText.text = message;
    }

    public void SetCancelText(string message = "Close")
    {
        message = LocalizationManager.GetDialogueLane(message);
        CloseText.text = message;
    }

    public void SetActions(UnityAction action = null, UnityAction canselAction = null)
    {
        CloseButton.gameObject.SetActive(true);
        // Clearing first stops listeners from earlier dialogs from stacking; RemoveAllListeners
        // leaves inspector-assigned persistent listeners in place.
        CloseButton.onClick.RemoveAllListeners();
        // Without a cancel action the button just closes the dialog. A given cancel action
        // replaces that, so it must close the dialog itself if that is wanted.
        CloseButton.onClick.AddListener(canselAction ?? ClosePanel);

        if (action != null)
        {
            ActionButton.gameObject.SetActive(true);
            ActionButton.onClick.RemoveAllListeners();
            ActionButton.onClick.AddListener(action);
        }
        else
        {
            // With no action, only the close button is shown.
            ActionButton.gameObject.SetActive(false);
        }
    }

    private void ClosePanel()
    {
        SetActive(false);
    }
    public override void SetActive(bool state)
    {
        Panel.SetActive(state);
        gameObject.SetActive( state);
    }
}
