/*
 * Gives the loaders a setter for each part of the download screen. Each setter changes its element
 * only when that reference is assigned, so a screen without an element simply skips it.
 */
using GALMEZA.Portable.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Download screen of the loaders: a title, a message, an error line, a progress bar, the
/// download size and an offline mark.
/// </summary>
public class UpdateDataUIController : UIController
{
    [SerializeField] private Text _title;
    [SerializeField] private Text _message;
    [SerializeField] private Text _errorMessage;
    [SerializeField] private Text _sizeText;
    [SerializeField] private Image _progress;
    [SerializeField] private GameObject _offlineState;

    public void SetTitle(string title)
    {
        if (_title)
        {
            _title.text = title;
        }
    }

    public void SetMessage(string message)
    {
        if (_message)
        {
            _message.text = message;
        }
    }

    public void SetErrorMessage(string error)
    {
        // The error is logged as a warning even when no error text is assigned.
        Debug.LogWarning("[UpdateDataUIController] " + error);
        if (_errorMessage)
        {
            _errorMessage.text = error;
        }
    }

    public void UpdateProgress(float progress)
    {
        if (_progress)
        {
            // Progress is clamped to 0..1, so 1.2 shows a full bar and -0.1 an empty one.
            _progress.fillAmount = Mathf.Clamp01(progress);
        }
    }

    public void SetSizeText(string size)
    {
        if (_sizeText)
        {
            _sizeText.text = size;
        }
    }

    public void SetStateOffline(bool state)
    {
        if (_offlineState)
        {
            _offlineState.SetActive(state);
        }
    }
}
