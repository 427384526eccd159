/*
 * Downloads the balance files named in a server-hosted JSON config into the persistent data
 * folder, reporting progress and errors through a UI controller and two static events.
 * CallInitialize starts Initialize, which clears the config, raises OnBalanceLoad and waits in
 * WaitForConfig. WaitForConfig reruns InitializeConfig until a config is set, either fetched from
 * the server or read from the copy saved on a previous run. When the config's version differs from
 * CachedVersion in PlayerPrefs, each listed file is fetched in turn and written. OnBalanceLoaded
 * then reports whether a config was obtained.
 */
using System.Collections;
using System.IO;
using System.Linq;
using GALMEZA.Patterns;
using UnityEngine;

public class BalanceLoader : MonoBehaviour
{
    /// <summary>
    /// Receives every title, message, progress and error update; Initialize and InitializeConfig
    /// call it directly.
    /// </summary>
    [SerializeField] private UpdateDataUIController _uiController;
    /// <summary>
    /// Null until a config is parsed from the server or the saved copy; Connected reports whether
    /// it is set.
    /// </summary>
    private BalanceConfig _balanceConfig;

    public const string BUNDLE_FOLDER = "Balance";
    public const string BALANCE_VERSION = "5";
    /// <summary>
    /// Used both as the server file name appended to FINAL_BALANCE_PATH and as the name of the
    /// local copy in persistentDataPath.
    /// </summary>
    private const string CONFIG = "BalanceConfig.txt";
    public const string CONFIG_SAVE_NAME = "_config.txt";
    public const string DOWNLOADED_CONFIG_VERSION_KEY = "BALANCE_CONFIG_VERSION";
    public const string DirectorySeparatorChar = "/";

    /// <summary>
    /// Context-menu helper that writes a version 1 config listing one file to a separate TEST file,
    /// replacing any existing one.
    /// </summary>
    [ContextMenu("Create Test Config")]
    public void CreateConfig()
    {
        var config = new BalanceConfig
        {
            version = 1,
            BalanceFiles = new[] {"BalanceUltimate.db"}
        };

        var serialized = System.Text.Encoding.Default.GetBytes(JsonUtility.ToJson(config));

        var path = Application.persistentDataPath + @"/ContentManagerConfigTEST.txt";

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        Debug.Log(path);
        var stream = File.Create(path);

        stream.Write(serialized, 0, serialized.Length);
        stream.Dispose();
    }
    public static string SERVER_PATH
    {
        get { return ServerManager.ActiveServer; }
    }

    /// <summary>
    /// Returns -1 when nothing is stored, so on a first launch a server version of 5 gives 5 != -1
    /// and every file downloads.
    /// </summary>
    public static int CachedVersion
    {
        get { return PlayerPrefs.GetInt(DOWNLOADED_CONFIG_VERSION_KEY, -1); }
        set { PlayerPrefs.SetInt(DOWNLOADED_CONFIG_VERSION_KEY, value); }
    }

    /// <summary>
    /// Rebuilt on each read, so a change to the active server affects the next request; the config
    /// name and each balance file name are appended to it.
    /// </summary>
    public static string FINAL_BALANCE_PATH
    {
        get
        {
            return ServerManager.ActiveServer + "/Android/com.torbedex.survival.clans/Balance/" + BALANCE_VERSION +
                   "/";
        }
    }

    /// <summary>
    /// The enumerator is created once and reused, so a call after it has finished does not run the
    /// load again, since a finished iterator's MoveNext just returns false.
    /// </summary>
    public void CallInitialize()
    {
        if (_initialize == null)
            _initialize = Initialize();

        StartCoroutine(_initialize);
    }

    public bool Connected
    {
        get { return _balanceConfig != null; }
    }

    public static event System.Action<string> OnBalanceLoad;
    public IEnumerator Initialize()
    {
        _balanceConfig = null;
        _uiController.SetTitle("Checking internet connection.");
        _uiController.SetMessage(string.Empty);

        if (OnBalanceLoad != null)
            OnBalanceLoad(BALANCE_VERSION);

        // Returns only once a config is set, after any number of failed attempts.
        yield return WaitForConfig();

        // An equal version skips all downloads and keeps the files already on disk.
        if (Connected && _balanceConfig.version != CachedVersion)
        {
            var downloadFailed = false;
            for (int i = 0; i < _balanceConfig.BalanceFiles.Length; i++)
            {
                var fileName = _balanceConfig.BalanceFiles[i];
                // A null entry is only logged and does not set downloadFailed, so the cached
                // version can still advance.
                if (fileName == null)
                {
                    Debug.LogError("[BalanceLoader] -> Incredable strange thing. Balance data.");
                    continue;
                }

                var savePath = Application.persistentDataPath + Path.DirectorySeparatorChar + fileName;
                // A name resolving outside the persistent folder, such as one climbing up with
                // "..", is skipped, also without setting downloadFailed.
                if (!IsInsideFolder(Application.persistentDataPath, savePath))
                {
                    Debug.LogError("[BalanceLoader] -> Invalid balance file name: " + fileName);
                    continue;
                }

                // Each download is awaited before the next starts, so files arrive one at a time
                // and each overwrites any earlier copy at savePath.
                yield return Base.WWWLoad(FINAL_BALANCE_PATH + fileName, progress =>
                {
                    // Overall progress: with 4 files and file index 1 half done, (1 + 0.5) / 4 =
                    // 0.375.
                    _uiController.UpdateProgress((i + progress) / _balanceConfig.BalanceFiles.Length);
                }, error =>
                {
                    // The loop goes on with the remaining files; the flag only blocks the version
                    // update so the next launch fetches every file again.
                    downloadFailed = true;
                    _uiController.SetErrorMessage(error);
                    Debug.LogError("[BalanceLoader] -> LoadingBundleError: " + fileName + " Error: " + error);
                }, data =>
                {
                    Debug.Log("[BalanceLoader] -> Loaded: " + fileName);
                    Base.SaveFile(
                        data,
                        savePath, Base.SaveMode
                            .Rewrite);
                });
            }

            // Stored after the loop only when every download succeeded, so a later launch with the
            // same server version skips all downloads.
            if (!downloadFailed)
                CachedVersion = _balanceConfig.version;
        }

        _uiController.SetTitle(Connected ? "Data Recived!" : "Unable to connect to the internet");
        // The panel is hidden when a config is present and stays visible otherwise.
        _uiController.gameObject.SetActive(Connected == false);

        if (OnBalanceLoaded != null)
            OnBalanceLoaded(Connected);
    }

    /// <summary>
    /// Both paths are normalized with GetFullPath and compared by ordinal prefix. One separator is
    /// appended to the trimmed root, so "/data/files2" does not match root "/data/files". Paths
    /// that GetFullPath rejects with ArgumentException count as outside.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
        try
        {
            var root = Path.GetFullPath(baseFolder)
                           .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) +
                       Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, System.StringComparison.Ordinal);
        }
        catch (System.ArgumentException)
        {
            return false;
        }
    }

    public static event System.Action<bool> OnBalanceLoaded;
    private System.Collections.IEnumerator _initialize;

    /// <summary>
    /// Non-null while an InitializeConfig run is active; WaitForConfig starts a new run only when
    /// it is null.
    /// </summary>
    public IEnumerator _initializeConfig;

    /// <summary>
    /// Any JSON parse exception is logged as lost or damaged data and leaves the config null. The
    /// 403 check only adds an extra hint line to the displayed error.
    /// </summary>
    private IEnumerator InitializeConfig()
    {
        _uiController.SetActive(true);
        _uiController.SetTitle("Waiting for config data...");
        yield return Base.WWWLoad(FINAL_BALANCE_PATH + CONFIG, progress => { _uiController.UpdateProgress(progress); },
            error =>
            {
                _uiController.SetActive(true);
                var message = "ERROR CODE: BA5 ";
                var extraDesc = "\n";
                if (error.Contains("403 Forbidden"))
                {
                    extraDesc += "Try to update from Google Play";
                }

                _uiController.SetErrorMessage(message + error + extraDesc);
            }, data =>
            {
                try
                {
                    _balanceConfig = JsonUtility.FromJson<BalanceConfig>(data);
                }
                catch
                {
                    if (string.IsNullOrEmpty(data))
                    {
                        Debug.LogError("[BalanceLoader] -> Data Lost!");
                    }
                    else
                    {
                        Debug.LogError("[BalanceLoader] -> Data damaged! \n" + data);
                    }
                }
            });

        if (_balanceConfig != null)
        {
            // A fetched config, re-serialized one byte per char, replaces the local copy so a
            // later start without a connection can fall back to it.
            var serialized = JsonUtility.ToJson(_balanceConfig).Select(c => (byte)c).ToArray();
            Base.SaveFile(serialized, Application.persistentDataPath + "/" + CONFIG, Base.SaveMode.Rewrite);
        }

        if (_balanceConfig == null)
        {
            // Fallback to the copy saved by the last successful fetch.
            var text = Base.LoadFile(Application.persistentDataPath + "/" + CONFIG);
            _balanceConfig = JsonUtility.FromJson<BalanceConfig>(text);
        }

        if (_balanceConfig == null)
        {
            _uiController.SetTitle("Config not recived!");
            Debug.LogWarning("[BalanceLoader] -> Config loading failed!");
        }

        // Cleared so the next pass of WaitForConfig's loop can start a fresh attempt.
        _initializeConfig = null;
    }

    /// <summary>
    /// The 3-second wait follows every attempt, including a successful one, before the loop
    /// condition is checked again. With no server and no local copy, the attempts repeat every few
    /// seconds indefinitely.
    /// </summary>
    private IEnumerator WaitForConfig()
    {
        while (_balanceConfig == null)
        {
            if (_initializeConfig == null)
            {
                _initializeConfig = InitializeConfig();
                yield return _initializeConfig;
            }

            yield return new WaitForSeconds(3f);
        }
    }

    /// <summary>
    /// Polls once per frame until the request finishes and saves nothing on error. savePath and
    /// saveName are joined directly, so savePath must end with a separator.
    /// </summary>
    public IEnumerator DownloadProjectProperties(string finalUrl, string savePath, string saveName)
    {
        Debug.Log(string.Format("[BalanceLoader] Download {0} started", finalUrl));

        WWW download = new WWW(finalUrl);
        while (!download.isDone)
        {
            yield return null;
        }

        if (download.error != null)
        {
            Debug.LogError("[BalanceLoader] ERROR " + finalUrl + " " + download.error);
            download.Dispose();
            yield break;
        }

        Base.SaveFile(download.bytes, savePath + saveName, Base.SaveMode.Rewrite);
        download.Dispose();

        Debug.Log(string.Format("[BalanceLoader] Download {0} finished", finalUrl));
    }
}
