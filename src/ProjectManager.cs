/*
 * Runs startup as a coroutine. It hides the privacy and bundle panels, waits for the server, shows
 * them again, then initializes the balance loader, login and bundle loader in turn, waiting each
 * frame for connection, manifest and download. It loads MenuScene only after the privacy policy is
 * agreed and only if GameScene is not already loaded. No wait has a timeout, so a step that never
 * finishes holds startup at that point.
 */
using GALMEZA.Portable.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using GALMEZA.Portable.Singletons;
using AssetBundles;
using UnityEngine.UI;
using GALMEZA.Survival.Inventory;
using GALMEZA.Reusable.SceneLoader;

public class ProjectManager : SingletonMonoBehaviour<ProjectManager>
{
	public UIController _controller1;
	public PrivacyPolicyUIController _privacyController;
	public BalanceLoader _loader1;
	public BundlesLoader _loader2;
	public BundleManagerUIController _UiController;

	public IEnumerator Start()
	{
		_privacyController.SetActive(false);
		_UiController.SetActive(false);

		_controller1.SetActive(true);
		while (!ServerManager.IsInited)
		{
			// Checks once per frame.
			yield return null;
		}

		_privacyController.SetActive(true);
		_UiController.SetActive(true);

		_loader1.CallInitialize();
		while (!_loader1.Connected)
		{
			yield return null;
		}

		// The login config loads first; the bundle loader then points AssetBundleManager back at bundles.
		LoginManager.Instance.CallInitialize();
		_loader2.CallInitialize();
		while (!_loader2.Connected)
		{
			yield return null;
		}

		while (!_loader2.ManifestInited)
		{
			yield return null;
		}

		while (!AssetBundleManager.AssetBundleManifestObject)
		{
			yield return null;
		}

		while (!AssetBundleManager.IsDownloadedAndSucsessfull)
		{
			yield return null;
		}

		// Waiting for agreement last lets downloads run while the panel is open.
		while (!_privacyController.Agreed)
		{
			yield return null;
		}

		// Skips the menu when GameScene is already loaded.
		if (!SceneManager.GetSceneByName("GameScene").isLoaded)
		{
			StartCoroutine(SceneLoader.Loading("MenuScene", null));
		}
	}
}
