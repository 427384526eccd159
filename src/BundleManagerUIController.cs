/*
 * Shows asset bundle download progress and failures on an UpdateDataUIController and drives
 * retries. Handlers subscribe to AssetBundleManager's progress, completion and error events in
 * OnEnable and unsubscribe in OnDisable, so only an enabled component reacts. A failed completion
 * reveals the retry button and starts a 3-second countdown that calls Retry. Retry hides the
 * button, asks the manager to retry failed downloads and cancels any pending countdown, so a click
 * and the timer do not both fire.
 */
using System.Collections;
using AssetBundles;
using GALMEZA.Portable.UI;
using UnityEngine;
using UnityEngine.UI;

public class BundleManagerUIController : UIController
{
    public UpdateDataUIController UiController;
    public Button retryButton;
    /// <summary>
    /// Handle of the pending automatic retry, kept so it can be stopped.
    /// </summary>
    private IEnumerator _retryWait;

    protected override void OnEnable()
    {
        base.OnEnable();
        ListenAssetBundleManager(true);
        retryButton.gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ListenAssetBundleManager(false);
    }

    private void ListenAssetBundleManager(bool state)
    {
        if (state)
        {
            AssetBundleManager.OnDownloadProgress += OnBundlesProgress;
            AssetBundleManager.OnDownloadsDone += OnBundlesDownloaded;
            AssetBundleManager.OnDownloadError += OnError;
        }
        else
        {
            AssetBundleManager.OnDownloadProgress -= OnBundlesProgress;
            AssetBundleManager.OnDownloadsDone -= OnBundlesDownloaded;
            AssetBundleManager.OnDownloadError -= OnError;
        }
    }

    private void OnBundlesProgress(float progress)
    {
        // Unity's bool conversion also catches a destroyed controller here.
        if (!UiController)
            return;

        UiController.UpdateProgress(progress);
        UiController.SetTitle("Loading Additive Data. ");
        UiController.SetMessage("Download In Progress. Please wait... ");
        // The panel stays visible while progress is below 1 and hides at 1.
        UiController.SetActive(progress < 1);
    }

    private void OnBundlesDownloaded(bool isSucsess)
    {
        UiController.SetActive(!isSucsess);

        if (!isSucsess)
        {
            retryButton.gameObject.SetActive(true);
            // A running countdown is stopped first, so repeated failures restart the 3 seconds
            // rather than stacking retries.
            if (_retryWait != null)
            {
                StopCoroutine(_retryWait);
                _retryWait = null;
            }

            _retryWait = RetryWait(3f);
            StartCoroutine(_retryWait);
        }
    }

    private IEnumerator RetryWait(float seconds)
    {
        UiController.SetTitle("Data is not downloaded!");
        UiController.SetErrorMessage(
            "Automatic retry will be started in 3 sec. Check your connection and Click on the retry button if it didnt happen.");
        yield return new WaitForSeconds(seconds);
        Retry();
    }

    /// <summary>
    /// Errors show the message and the retry button but start no countdown; only a failed
    /// completion retries automatically.
    /// </summary>
    private void OnError(string errorMessage)
    {
        retryButton.gameObject.SetActive(true);
        UiController.SetErrorMessage(errorMessage);
        UiController.SetActive(true);
    }

    public void Retry()
    {
        retryButton.gameObject.SetActive(false);
        AssetBundleManager.RetryErrors();

        if (_retryWait != null)
        {
            StopCoroutine(_retryWait);
            _retryWait = null;
        }
    }

    [ContextMenu("Debug AssetBundleManager")]
    public void DebugAssetBundleManager()
    {
        AssetBundleManager.DebugLoadedBundles();
    }
}
