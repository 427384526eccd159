/*
 * Shows a small dialog about restoring cloud save data whenever CloudServicesManager reports a
 * state change, and hides it when the state is false. Cancel clears the manager's callbacks and
 * then hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GALMEZA.Portable.UI;

public class CloudLoaderUIController : UIController {
    protected override void OnEnable()
    {
        base.OnEnable();
        CloudServicesManager.OnStateChanged+=SetActive;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        CloudServicesManager.OnStateChanged-=SetActive;
    }

    public override void SetActive(bool state)
    {
        if(GameDialog.HasInstance){
            Show(state);
        }else{
            // With no instance yet, Show is passed as the creation callback, so the dialog is
            // fetched only after GameDialog exists.
            GameDialog.CreateInstance(this,()=>Show(state));
        }
    }

    public void CancelFetching() {
        CloudServicesManager.Instance.ClearCallbacks();
        SetActive(false);
    }

    public void Show(bool state) {
        var _gameDialog =GameDialog.Instance.GetDialog(GameDialog.Size.Small);
        _gameDialog.SetActive(state);
        _gameDialog.SetError("Fetching saved data.", "Previous variants of saves was found. Restoring saved data backup.");
        _gameDialog.SetActions(null, CancelFetching);
        _gameDialog.SetCancelText("Cancel");
    }
}
