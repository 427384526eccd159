/*
 * Fetches a login config JSON from the active server, saves it under persistentDataPath, and falls
 * back to that saved copy when the download or parse fails. CallInitialize raises OnBundlesLoad,
 * points AssetBundleManager at the login path and runs Initialize, which waits for a config and
 * then raises OnLoginManagerInitialized with whether one is held.
 */
using System;
using System.Collections;
using UnityEngine;
using AssetBundles;

using GALMEZA.Reusable;

using GALMEZA.Patterns;

using GALMEZA.Portable.Singletons;

using System.IO;
using System.Linq;
using System.Text;


public class LoginManager : SingletonMonoBehaviour<LoginManager>
{
	[SerializeField]
	private UpdateDataUIController _uiController;

	private LoginData _loginConfig = null;

	public const string LOGIN_FOLDER = "Login";
	public const string LOGIN_VERSION = "1";

	private const string LOGIN_CONFIG = "LoginConfig.txt";

	public int BundlesConfigVersion
	{
		get
		{
			// 0 stands for no config held yet.
			if (_loginConfig == null)
				return 0;
			else
				return _loginConfig.version;
		}
	}

	public bool Connected { get { return _loginConfig != null; } }

	public bool ManifestInited { get { return AssetBundleManager.AssetBundleManifestObject != null; } }

	public static string FINAL_BUNDLES_PATH { get { return ServerManager.ActiveServer + "/Android/com.examplestudio.survival.clans/Login/1/"; } }
	public const string DirectorySeparatorChar = "/";

	#region TEST
	[ContextMenu("Create Test Config")]
	public void CreateConfig()
	{
		var data = Encoding.Default.GetBytes(JsonUtility.ToJson(_loginConfig));
		var path = Application.persistentDataPath + "/" + LOGIN_CONFIG;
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
		_loginConfig = null;
	}
	#endregion
	
	public static event Action<string> OnBundlesLoad;


	public void CallInitialize()
	{
		Debug.Log("[BundleLoader] -> Initialize!");

		if(OnBundlesLoad != null)
			OnBundlesLoad(LOGIN_VERSION);
		
		AssetBundleManager.SetSourceAssetBundleURL(FINAL_BUNDLES_PATH);


		// An existing enumerator is reused instead of building a new one.
		if (_initialize == null)
			_initialize = Initialize();

		StartCoroutine(_initialize);
	}

	private IEnumerator _initialize = null;

	public bool IsUpdateRequared
	{
		get
		{
			// There is no version check here; the result is always false.
			return false;
		}
	}

	public IEnumerator Initialize()
	{
		yield return WaitForConfig();

		if (OnLoginManagerInitialized != null)
			OnLoginManagerInitialized(Connected);
	}

	public static event Action<bool> OnLoginManagerInitialized;

	#region INITIALIZE_CONFIG
	private IEnumerator InitializeConfig()
	{
		yield return Base.WWWLoad(FINAL_BUNDLES_PATH + LOGIN_CONFIG,
			(progress) =>
			{
				_uiController.UpdateProgress(progress);
			},
			(error) =>
			{

				_uiController.SetErrorMessage(error);

				Debug.LogError("[BulanceLoader] -> LoadingConfigError: " + error);
				_loginConfig = null;
			},
			(data) =>
			{
				try
				{
					_loginConfig = JsonUtility.FromJson<LoginData>(data);
				}
				catch
				{
					// Empty and unparsable data both leave the config null; the log tells them
					// apart.
					_loginConfig = null;
					if (string.IsNullOrEmpty(data))
						Debug.LogError("[BundlesLoader] -> Data Lost!");
					else
						Debug.LogError("[BundlesLoader] -> Data damaged! \n" + data);
				}
			}
			);

		// Saved so a later run can use it when the server is unreachable.
		if (_loginConfig != null)
		{
				var str = JsonUtility.ToJson(_loginConfig);
				Base.SaveFile(str.Select(c => (byte)c).ToArray(), Application.persistentDataPath + "/" + LOGIN_CONFIG, Base.SaveMode.Rewrite);
		}

		if (_loginConfig == null)
			_loginConfig = JsonUtility.FromJson<LoginData>(Base.LoadFile(Application.persistentDataPath + "/" + LOGIN_CONFIG));

		if (_loginConfig == null)
		{
			_uiController.SetMessage("Cant Load Config.");
			Debug.LogError("[BundlesLoader] -> Cant Load Config! ");
		}
			

		// Cleared so the next loop in WaitForConfig may start another attempt.
		_initializeConfig = null;
	}

	private IEnumerator WaitForConfig()
	{
		// There is no delay between tries: after a failed attempt the loop starts a new download
		// at once, and while another caller's attempt runs it checks once per frame.
		while (_loginConfig == null)
		{
			if (_initializeConfig == null)
			{
				_initializeConfig = InitializeConfig();
				yield return _initializeConfig;
			}
			else
				yield return null;
		}
	}

	public IEnumerator _initializeConfig = null;
	#endregion
}
