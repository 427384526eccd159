// Stand-in for Unity's sample AssetBundleManager: downloads bundles through WWW's cache in its Update and loads bundle scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

namespace AssetBundles
{
    public class AssetBundleManager : MonoBehaviour
    {
        private static readonly Dictionary<string, AssetBundle> _loaded = new Dictionary<string, AssetBundle>();
        private static readonly Dictionary<string, WWW> _downloading = new Dictionary<string, WWW>();
        private static readonly Dictionary<string, string> _errors = new Dictionary<string, string>();
        private static readonly List<AssetBundleLoadOperation> _operations = new List<AssetBundleLoadOperation>();
        private static int _batchSize;

        public static event Action<float> OnDownloadProgress;
        public static event Action<bool> OnDownloadsDone;
        public static event Action<string> OnDownloadError;

        public static string BaseDownloadingURL { get; set; } = string.Empty;

        public static AssetBundleManifest AssetBundleManifestObject { get; set; }

        /// <summary>True when no download is running and none has failed (also before any download).</summary>
        public static bool IsDownloadedAndSucsessfull
        {
            get { return _downloading.Count == 0 && _errors.Count == 0; }
        }

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            BaseDownloadingURL = absolutePath.EndsWith("/") ? absolutePath : absolutePath + "/";
        }

        /// <summary>Starts downloading BaseDownloadingURL + name unless it is loaded or on its way; a failed one starts again.</summary>
        public static void LoadAssetBundle(string assetBundleName)
        {
            _ = Singleton<AssetBundleManager>.Instance; // the object whose Update runs the downloads
            // Unity's sample manager also loads the bundle's dependencies listed in the manifest
            // and counts references for unloading. This stub downloads only the named bundle and
            // keeps no count.
            if (_loaded.ContainsKey(assetBundleName) || _downloading.ContainsKey(assetBundleName))
            {
                return;
            }
            _errors.Remove(assetBundleName);
            // The manifest stand-in holds no bundle hashes: a bundle, once downloaded, is served from the cache (version 0).
            _downloading[assetBundleName] = WWW.LoadFromCacheOrDownload(BaseDownloadingURL + assetBundleName, 0);
            _batchSize++;
        }

        /// <summary>Loads the bundle, then the scene through SceneManager.LoadSceneAsync.</summary>
        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            LoadAssetBundle(assetBundleName);
            var operation = new AssetBundleLoadOperation(assetBundleName, levelName, isAdditive);
            _operations.Add(operation);
            return operation;
        }

        public static void RetryErrors()
        {
            foreach (var name in _errors.Keys.ToList())
            {
                LoadAssetBundle(name);
            }
        }

        public static void DebugLoadedBundles()
        {
            Debug.Log("[AssetBundleManager] Loaded: " + string.Join(", ", _loaded.Keys)
                + " | Downloading: " + string.Join(", ", _downloading.Keys)
                + " | Errors: " + string.Join(", ", _errors.Select(e => e.Key + " (" + e.Value + ")")));
        }

        /// <summary>Forgets every bundle and download, as a new process starts with none (Engine.Reset).</summary>
        internal static void Reset()
        {
            _loaded.Clear();
            _downloading.Clear();
            _errors.Clear();
            _operations.Clear();
            _batchSize = 0;
            BaseDownloadingURL = string.Empty;
            AssetBundleManifestObject = null;
        }

        internal static bool IsLoaded(string assetBundleName)
        {
            return _loaded.ContainsKey(assetBundleName);
        }

        internal static bool HasError(string assetBundleName)
        {
            return _errors.ContainsKey(assetBundleName);
        }

        private void Update()
        {
            if (_downloading.Count > 0)
            {
                foreach (var pair in _downloading.Where(p => p.Value.isDone).ToList())
                {
                    _downloading.Remove(pair.Key);
                    if (string.IsNullOrEmpty(pair.Value.error))
                    {
                        _loaded[pair.Key] = pair.Value.assetBundle;
                    }
                    else
                    {
                        var error = "Failed downloading bundle " + pair.Key + " from " + pair.Value.url + ": " + pair.Value.error;
                        _errors[pair.Key] = error;
                        Debug.LogError("[AssetBundleManager] " + error);
                        OnDownloadError?.Invoke(error);
                    }
                    pair.Value.Dispose();
                }
                float running = _downloading.Values.Sum(w => w.progress);
                OnDownloadProgress?.Invoke((_batchSize - _downloading.Count + running) / _batchSize);
                if (_downloading.Count == 0)
                {
                    _batchSize = 0;
                    OnDownloadsDone?.Invoke(_errors.Count == 0);
                }
            }
            _operations.RemoveAll(o => !o.Update());
        }
    }
}
