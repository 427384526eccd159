/*
 * Loads scenes through a queue that one coroutine works through each frame. LoadSceneAsync adds a
 * name and starts LoadLevel if none is running. LoadLevel starts a SceneManager async load for
 * scenes found in the build settings, hands the rest to BundlesLoader, and removes build loads
 * once they finish. ListenLoadScenes, fed by SceneManager.sceneLoaded, removes any queued entry
 * whose name matches the loaded scene, which is how bundle loads leave the queue. Both paths
 * update the static IsActive flag and raise OnLoadingStatus, while LoadScene and LoadSceneNoManage
 * load synchronously without the queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Reusable.SceneLoader
{
    public class SceneLoader : SingletonMono<SceneLoader>
    {
        #region Static
        
        /// <summary>
        /// True while the queue still holds scenes; LoadLevel and ListenLoadScenes recompute it
        /// from the queue count.
        /// </summary>
        public static bool IsActive = false;
        #endregion

        #region Fields & Properties

        List<PairStringOperation> m_scenesToLoad = new List<PairStringOperation>();
        public List<PairStringOperation> _scenesToLoad { get => m_scenesToLoad; set => m_scenesToLoad = value; }
        /// <summary>
        /// The running LoadLevel coroutine, or null when none is running; LoadSceneAsync starts a
        /// new one only while this is null.
        /// </summary>
        IEnumerator m_loading;
        /// <summary>
        /// Scratch list of entries that finished during one pass. They are removed after the pass
        /// so the index loop over the queue does not skip items.
        /// </summary>
        List<PairStringOperation> _loaded = new List<PairStringOperation>();
        IEnumerator _loading { get {return m_loading; } set { m_loading = value; } }

        #endregion
        
        #region Actions
        
        public static event Action<bool> OnLoadingStatus;
        public static event Action<float> OnLoadingProgress;

        #endregion

        /// <summary>
        /// Waits for the singleton instance, queues the scene, then polls each frame until the
        /// scene reports loaded before calling OnFinite. A scene that never loads keeps this
        /// coroutine yielding, and the callback never runs.
        /// </summary>
        public static IEnumerator Loading(string sceneToLoad, Action OnFinite = null)
        {
            while ( SceneLoader.Instance == null ) yield return null;
            Instance.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
            while ( !SceneManager.GetSceneByName(sceneToLoad).isLoaded )
            {
                yield return null;
            }
            OnFinite?.Invoke();
        }
        
        #region Unity Callbacks

        public void OnEnable()
        {
            SceneManager.sceneLoaded += ListenLoadScenes;
        }

        public void OnDisable()
        {
            SceneManager.sceneLoaded -= ListenLoadScenes;
        }

        void ListenLoadScenes(Scene scene, LoadSceneMode mode)
        {
            // The comparison ignores case, so a queued "Forest" is removed when "forest" loads.
            // Entries that LoadLevel already removed are simply not found.
            _scenesToLoad.RemoveAll((x) => string.Equals(x.sceneName.ToLower(), scene.name.ToLower()) );
            
            Debug.Log("[SceneLoader] -> Loaded " + scene.name);
            
            IsActive = m_scenesToLoad.Count == 0 ? false : true;
            OnLoadingStatus?.Invoke(IsActive);
        }
        
        #endregion

        public static void LoadSceneNoManage(string sceneName, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            // Skips the load when a scene of that name is already loaded; nothing is queued and no
            // loading events are raised.
            if ( !UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName).isLoaded )
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, mode);
            }
        }

        public void LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            if ( string.IsNullOrEmpty(sceneName) )
            {
                Debug.LogError("sceneName == null");
                return;
            }
            
            if ( !UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName).isLoaded )
            {
                // This duplicate check compares names case-sensitively, unlike the removal in
                // ListenLoadScenes.
                if ( _scenesToLoad.All(x => x.sceneName != sceneName) )
                {
                    Debug.Log($"[SceneLoader] -> Add To queue '{sceneName}'");
                    _scenesToLoad.Add(new PairStringOperation(sceneName) { mode = mode });
                    
                    OnLoadingStatus?.Invoke(m_scenesToLoad.Count != 0);
                    
                    // A running LoadLevel rereads the queue every frame, so a scene added now is
                    // picked up on its next pass.
                    if( _loading == null ) 
                    {
                        _loading = LoadLevel();
                        StartCoroutine(_loading);
                    } 
                }
                else
                {
                    Debug.LogWarning("Scene " + sceneName + "is already MLoading");
                }
            }
        }

        public void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Additive)
        {
            if (string.IsNullOrEmpty(sceneName))
            {
                Debug.LogError("sceneName == null");
                return;
            }
            
            if ( !UnityEngine.SceneManagement.SceneManager.GetSceneByName(sceneName).isLoaded )
            {
                // A name that is already queued is refused, so the queue and a direct load do not
                // both load the same scene.
                if ( _scenesToLoad.All(x => x.sceneName != sceneName) )
                {
                    UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, mode);
                }
                else
                {
                    Debug.LogWarning("Scene " + sceneName + "is already MLoading");
                }
            }
        }

        IEnumerator LoadLevel()
        {
            IsActive = _scenesToLoad.Count > 0 ? true : false;

            // With no SceneLoaderUIController instance the coroutine waits a single frame, not
            // until one exists.
            if ( !SceneLoaderUIController.Instance ) yield return null;
            
            OnLoadingStatus?.Invoke(IsActive);

            var progress = 0f;
            while ( _scenesToLoad.Count > 0 ) 
            {
                for ( int i = 0; i < _scenesToLoad.Count; i++ )
                {                    
                    if ( _scenesToLoad[i].bundleLoading == null && _scenesToLoad[i].operation == null )
                    {
                        // GetBuildIndexByScenePath gives -1 for a scene not in the build settings;
                        // only scenes it finds get an AsyncOperation here.
                        int buildIndex = SceneUtility.GetBuildIndexByScenePath(_scenesToLoad[i].sceneName);
                        if ( buildIndex != -1 )
                        {
                            _scenesToLoad[i].operation = SceneManager.LoadSceneAsync(_scenesToLoad[i].sceneName, _scenesToLoad[i].mode);
                        }
                    }
                    
                    // An entry with neither handle falls back to BundlesLoader. Setting
                    // bundleLoading keeps both branches from running again for that entry on later
                    // frames.
                    if ( _scenesToLoad[i].operation == null && _scenesToLoad[i].bundleLoading == null )
                    {
                        Debug.Log($"[SceneLoader] -> BundlesLoader : Load Started {_scenesToLoad[i].sceneName}");
                        _scenesToLoad[i].bundleLoading = BundlesLoader.Instance.LoadSceneAnync(_scenesToLoad[i].sceneName, _scenesToLoad[i].mode);
                        StartCoroutine(_scenesToLoad[i].bundleLoading);
                    }
                    
                    // Only build-settings loads are checked for completion here; bundle loads
                    // leave the queue through ListenLoadScenes.
                    if ( _scenesToLoad[i].operation != null )
                    {
                        if ( _scenesToLoad[i].operation.isDone )
                        {
                            Debug.Log($"[SceneLoader] -> Load Finished: {_scenesToLoad[i].sceneName}]");
                            _loaded.Add(_scenesToLoad[i]);
                        }
                        else
                        {
                            // Progress is the last unfinished operation in queue order, not an
                            // average. With operations at 0.3 and 0.7 in that order, 0.7 is
                            // reported.
                            progress = _scenesToLoad[i].operation.progress;
                        }
                    }
                    
                }

                #region Check Loaded

                for ( int i = 0; i < _loaded.Count; i++ )
                {
                    _scenesToLoad.Remove(_loaded[i]);
                    Debug.Log($"[Scene To Load: {_scenesToLoad.Count}]");
                }

                IsActive = m_scenesToLoad.Count == 0 ? false : true;
                OnLoadingStatus?.Invoke(IsActive);

                _loaded.Clear();

                #endregion

                OnLoadingProgress?.Invoke(progress);
                yield return null;
            }
            // Clearing the handle lets the next LoadSceneAsync call start a fresh coroutine.
            IsActive = _scenesToLoad.Count > 0 ? true : false;
            _loading = null;
        }

        #region Debug

        [ContextMenu("DebugLoading")]
        void DebugLoading()
        {
            for ( int i = 0; i < _scenesToLoad.Count; i++ )
            {
                Debug.Log("[SceneLoader] " + (_scenesToLoad[i].sceneName + " | " + _scenesToLoad[i].operation + " | " + _scenesToLoad[i].bundleLoading));
            }
        }

        [ContextMenu("RestartLoading")]
        void RestartLoading()
        {
            // Copies and clears the queue so the queued-name check in LoadScene passes, then loads
            // each scene synchronously with its stored mode.
            var sceneList = new List<PairStringOperation>(_scenesToLoad);
            _scenesToLoad.Clear();
            for ( int i = 0; i < sceneList.Count; i++ )
            {
                LoadScene(sceneList[i].sceneName, sceneList[i].mode);
            }
        }

        #endregion
    }
    
    /// <summary>
    /// Queue entry: operation is set for build-settings loads, bundleLoading for bundle loads, and
    /// mode is fixed when the entry is queued.
    /// </summary>
    [System.Serializable]
    public class PairStringOperation
    {
        public string sceneName;
        public AsyncOperation operation;
        public IEnumerator bundleLoading;
        public LoadSceneMode mode;
        public PairStringOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }
    }

    public class PairStringStringArray
    {
        public string BaseScene;
        public string[] ReferecedScenes;
    }
}
