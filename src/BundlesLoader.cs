/*
 * Fetches a JSON config from the active server, falls back to a copy saved under
 * persistentDataPath, then loads the asset-bundle manifest and, when the stored version differs,
 * starts the base bundle downloads. Initialize runs these steps in order: WaitForConfig, then
 * InitializeManifest, then the version check, then the OnBundleLoaderInitialized event. The
 * running coroutines are kept in _initialize, _initManifest and _initializeConfig, and each clears
 * its own field when it ends, which is how the wait loops know to start a fresh attempt. The
 * config version serves both as the manifest cache version and as the value written to PlayerPrefs
 * after downloads succeed.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

using GALMEZA.Reusable;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;

using AssetBundles;


public class BundlesLoader : SingletonMonoBehaviour<BundlesLoader>
{
	[SerializeField]
	private UpdateDataUIController _uiController;

	private BundlesConfig _bundlesConfig = null;

	public const string BUNDLES_FOLDER = "Bundles";
	public const string BUNDLES_VERSION = "15";

	private const string BUDNLES_CONFIG = "BundlesConfig.txt";

	public const string DOWNLOADED_CONFIG_VERSION_KEY = "BUNDLES_CONFIG_VERSION";


	public int CachedVersion
	{
		// Returns -1 when no version was ever stored, so on a first run IsUpdateRequared is true
		// for any config version other than -1.
		get { return PlayerPrefs.GetInt(DOWNLOADED_CONFIG_VERSION_KEY, -1); }
		set { PlayerPrefs.SetInt(DOWNLOADED_CONFIG_VERSION_KEY, value); }
	}


	/// <summary>
	/// True whenever a config is held, whether it came from the server or from the saved file, so
	/// it can be true without a network.
	/// </summary>
	public bool Connected { get { return _bundlesConfig != null; } }

	public bool ManifestInited { get { return AssetBundleManager.AssetBundleManifestObject != null; } }

	/// <summary>
	/// Rebuilt from ServerManager.ActiveServer on every read, so switching server changes the
	/// config URL and the bundle source set in CallInitialize.
	/// </summary>
	public static string FINAL_BUNDLES_PATH { get { return ServerManager.ActiveServer + "/Android/com.examplestudio.survival.clans/Bundles/15/"; } }
	public const string DirectorySeparatorChar = "/";

	#region TEST
	[ContextMenu("Create Test Config")]
	public void CreateConfig()
	{
		var data = Encoding.Default.GetBytes(JsonUtility.ToJson(_bundlesConfig));
		var path = Application.persistentDataPath + "/" + BUDNLES_CONFIG;
		if (File.Exists(path))
			File.Delete(path);
		Debug.Log(path);
		var file = File.Create(path);
		file.Write(data, 0, data.Length);
		file.Dispose();
	}

	[ContextMenu("All Config")]
	public void DisposeConfig()
	{
		// Clearing the config makes the next WaitForConfig start a new load.
		_bundlesConfig = null;
	}
	#endregion


	public static event Action<string> OnBundlesLoad;


	public void CallInitialize()
	{
		Debug.Log("[BundleLoader] -> Initialize!");

		if(OnBundlesLoad != null)
			OnBundlesLoad(BUNDLES_VERSION);
		
		// The bundle source is set before the coroutine starts, so every load that Initialize
		// issues comes after this call.
		AssetBundleManager.SetSourceAssetBundleURL(FINAL_BUNDLES_PATH);


		// A repeated call while the coroutine is running starts nothing, so no second download
		// begins.
		if (_initialize == null)
		{
			_initialize = Initialize();

			StartCoroutine(_initialize);
		}
	}

	private IEnumerator _initialize = null;

	public bool IsUpdateRequared
	{
		get
		{
			if (_bundlesConfig == null)
			{
				Debug.LogWarning("Requare Bundles Congfig First");
				return false;
			}
			Debug.Log("BU " + _bundlesConfig.version + " " + CachedVersion);
			// Example: config version 7 with stored 7 gives false; with stored -1 it gives true
			// until OnBundlesDownloaded writes 7.
			return _bundlesConfig.version != CachedVersion;
		}
	}

	private void OnEnable()
	{
		// Subscribed only while enabled, so downloads that finish while the object is disabled
		// store no version.
		AssetBundleManager.OnDownloadsDone += OnBundlesDownloaded;
	}

	private void OnDisable()
	{
		AssetBundleManager.OnDownloadsDone -= OnBundlesDownloaded;
	}

	private void OnBundlesDownloaded(bool isSucsess)
	{
		// Only a successful finish records the config version; a failure keeps the old value, so
		// the update is still required on the next run.
		if (isSucsess)
			CachedVersion = _bundlesConfig.version;

	}

	void InitializeBaseBundles()
	{
		for (int i = 0; i < _bundlesConfig.BaseBundles.Length; i++)
		{
			var bundleName = _bundlesConfig.BaseBundles[i];
			// Null entries are logged and skipped so the remaining bundles still load.
			if (bundleName == null)
			{
				Debug.LogError("[BundlesLoader] -> Incredable strange thing. Balance data.");
				continue;
			}

			AssetBundleManager.LoadAssetBundle(bundleName);
		}

		Debug.LogWarning("[BundlesLoader] -> InitializeBaseBundles Finite  ");
	}

	public IEnumerator Initialize()
	{
		_uiController.SetActive(true);
		_uiController.SetStateOffline(false);

		_uiController.SetTitle("Checking internet connection.");
		_uiController.SetMessage(string.Empty);


		// Does not return until some config is held, retrying every 3 seconds, so with no network
		// and no saved file Initialize stays here.
		yield return WaitForConfig();

		// Skipped while a manifest load is already running; the check below then sees
		// ManifestInited as false.
		if (Connected && _initManifest == null)
		{
			_initManifest = InitializeManifest();
			yield return _initManifest;
		}

		if (IsUpdateRequared)
		{
			if (ManifestInited)
			{
				// Base bundles are queued only once the manifest exists.
				InitializeBaseBundles();
				// The version is stored by OnBundlesDownloaded once the loads succeed.
			}
			else
			{
				_uiController.SetActive(true);
			}
		}

		// Cleared before the event fires so a handler can call CallInitialize again and start a
		// new run.
		_initialize = null;

		if (OnBundleLoaderInitialized != null)
			OnBundleLoaderInitialized(Connected);
	}

	public static event Action<bool> OnBundleLoaderInitialized;


	public IEnumerator LoadSceneAnync(string sceneName, LoadSceneMode mode)
	{
		while (_bundlesConfig == null)
			yield return null;

		var bundle = string.Empty;
		// Keys must match the scene name exactly, case included; with no match the lowercased
		// scene name is used, e.g. "Forest" loads bundle "forest". Mapped values are lowercased as
		// well.
		var scenePair = _bundlesConfig.PossibleScenes.FirstOrDefault(x => x.key == sceneName);

		if (scenePair != null)
			bundle = scenePair.value;
		else
			bundle = sceneName.ToLower();
		bundle = bundle.ToLower();
		yield return AssetBundleManager.LoadLevelAsync(bundle, sceneName, mode == LoadSceneMode.Additive);
	}

	#region INITIALIZE_MANIFEST
	private IEnumerator InitializeManifest()
	{

		yield return WaitForConfig();

		_uiController.SetActive(true);
		_uiController.SetMessage("Loading manifest.");

		string fullURL = AssetBundleManager.BaseDownloadingURL + _bundlesConfig.ManifestBundlesName;

		// The config version is the cache version, so an unchanged version reuses the cached
		// manifest bundle and a new one downloads it again.
		var readCache = WWW.LoadFromCacheOrDownload(fullURL, _bundlesConfig.version);

		// Polls once per frame until the request is done or reports an error, passing progress to
		// the UI.
		while (!readCache.isDone && string.IsNullOrEmpty(readCache.error))
		{
			yield return null;
			_uiController.UpdateProgress(readCache.progress);
		}

		if (!string.IsNullOrEmpty(readCache.error))
		{
			Debug.LogError("[BundlesLoader] -> InitializeManifest Error " + readCache.error + " " + readCache.url);

			_uiController.SetErrorMessage(readCache.error);
			_uiController.UpdateProgress(0);



			readCache.Dispose();

			// Clearing the field on failure lets WaitForManifest or a later Initialize start a new
			// attempt.
			_initManifest = null;
			yield break;
		}


		var assetBundle = readCache.assetBundle;

		if (assetBundle == null)
		{
			Debug.LogError("[BundlesLoader] -> AssetBundle Not Found!" + fullURL);
			_initManifest = null;
			yield break;
		}

		var request = assetBundle.LoadAssetAsync("assetbundlemanifest", typeof(AssetBundleManifest));


		while (!request.isDone)
			yield return null;

		// A wrong asset is only logged; the as cast below then stores null, so ManifestInited
		// stays false.
		if (!(request.asset is AssetBundleManifest))
		{
			Debug.LogError("[BundlesLoader] -> :" + fullURL + ": Manifest not foung in bunle " + assetBundle.name);
		}

		AssetBundleManager.AssetBundleManifestObject = (request.asset as AssetBundleManifest);

		_uiController.SetActive(false);

		_uiController.SetTitle("Loading manifest finished.");

		readCache.Dispose();

		_initManifest = null;
	}

	private IEnumerator WaitForManifest()
	{
		while (AssetBundleManager.AssetBundleManifestObject == null)
		{
			// Starts a load only when none is running, then waits 3 seconds before checking again;
			// InitializeManifest clears _initManifest when it ends, which allows the next try.
			if (_initManifest == null)
			{
				Debug.LogWarning("[BundleLoader] -> Try to get manifest;");
				_initManifest = InitializeManifest();
				yield return _initManifest;
			}

			yield return new WaitForSeconds(3);
		}
	}

	public IEnumerator _initManifest = null;
	#endregion

	#region INITIALIZE_CONFIG
	private IEnumerator InitializeConfig()
	{
		_uiController.SetActive(true);
		_uiController.SetTitle("Waiting for config data...");

		yield return Base.WWWLoad(FINAL_BUNDLES_PATH + BUDNLES_CONFIG,
			(progress) =>
			{
				_uiController.UpdateProgress(progress);
			},
			(error) =>
			{
				var err = "ERROR CODE: BU15 ";

				var extraDesc = "\n";
				// The extra hint is added only when the error text contains a 403 response.
				if (error.Contains("403 Forbidden"))
				{
					extraDesc += "Try to update from Google Play";
				}

				_uiController.SetErrorMessage(err + error + extraDesc);
				Debug.LogError("[BundlesLoader] -> Loading Config Error: " + error);
				Debug.LogError("[BundlesLoader] -> Path : " + FINAL_BUNDLES_PATH);
				_bundlesConfig = null;
			},
			(data) =>
			{
				// Empty data is logged and leaves the config as it was.
				if (string.IsNullOrEmpty(data))
				{
					Debug.LogError("[BundlesLoader] -> Data Lost!");
					return;
				}
				try
				{
					_bundlesConfig = JsonUtility.FromJson<BundlesConfig>(data);
				}
				catch
				{
					_bundlesConfig = null;
					Debug.LogError("[BundlesLoader] -> Cant Parce! \n" + data);

					// A body that is not config JSON is tried as an XML error document, only to
					// log its message; the config stays null.
					try
					{
						var err = Base.XmlSerial.ParceXML<AmazonError>(data);
						Debug.Log("[BundlesLoader] -> Error Parced! \n" + err.Message);
					}
					catch (Exception e)
					{
						Debug.LogError("[BundlesLoader] -> Cant Parce Error! \n" + e);
					}
				}
			}
			);

		if (_bundlesConfig != null)
		{
			var str = JsonUtility.ToJson(_bundlesConfig);
			// The fresh config is saved so a later run can fall back to it when the download
			// fails.
			Base.SaveFile(str.Select(c => (byte)c).ToArray(), Application.persistentDataPath + "/" + BUDNLES_CONFIG, Base.SaveMode.Rewrite);
			_uiController.SetSizeText(_bundlesConfig.Size);
		}

		// Reached when the download or the parse failed; the copy saved by an earlier run becomes
		// the config.
		if (_bundlesConfig == null)
			_bundlesConfig = JsonUtility.FromJson<BundlesConfig>(Base.LoadFile(Application.persistentDataPath + "/" + BUDNLES_CONFIG));

		if (_bundlesConfig == null)
		{
			_uiController.SetTitle("Config not recived!");
			Debug.LogError("[BundlesLoader] -> Cant Load Config! ");
		}



		// Cleared last so WaitForConfig knows this attempt is over.
		_initializeConfig = null;
	}

	private IEnumerator WaitForConfig()
	{
		while (_bundlesConfig == null)
		{
			if (_initializeConfig == null)
			{
				_initializeConfig = InitializeConfig();
				yield return _initializeConfig;
			}

			yield return new WaitForSeconds(3);
		}
	}

	public IEnumerator _initializeConfig = null;

	public bool IsEqual(byte[] a, byte[] b)
	{
		// Both arrays must be non-null; a length mismatch returns false at once, otherwise the
		// index of the first differing byte is logged.
		if (a.Length != b.Length)
		{
			return false;
		}
		for (int i = 0; i < a.Length; i++)
		{
			if (a[i] != b[i])
			{
				Debug.Log("IT ISNT OK " + i);
				return false;
			}
		}
		Debug.Log("ITS OK");
		return true;
	}
	#endregion
}
