// Stand-in for UnityEngine.SceneManagement: scenes are made by builders that the host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        public string Name;
        public bool IsLoaded;
        public readonly List<GameObject> Roots = new List<GameObject>();
    }

    public struct Scene
    {
        private readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        public string name
        {
            get { return _data?.Name; }
        }

        public bool isLoaded
        {
            get { return _data != null && _data.IsLoaded; }
        }

        public bool IsValid()
        {
            return _data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            return _data == null ? new GameObject[0] : _data.Roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a._data == b._data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a._data != b._data;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene s && s == this;
        }

        public override int GetHashCode()
        {
            return _data?.GetHashCode() ?? 0;
        }
    }

    public static class SceneUtility
    {
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            return SceneManager.BuildIndexOf(scenePath);
        }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly List<string> _buildOrder = new List<string>();
        private static readonly HashSet<string> _bundled = new HashSet<string>();
        private static readonly List<SceneData> _loaded = new List<SceneData>();
        private static readonly List<KeyValuePair<AsyncOperation, Action>> _pending = new List<KeyValuePair<AsyncOperation, Action>>();
        private static SceneData _active;
        private static SceneData _building;
        private static SceneData _dontDestroy;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host side: the builder creates the scene's objects; they land in the scene being built.
        /// A scene shipped in an asset bundle is not in the build settings.</summary>
        public static void RegisterBuilder(string sceneName, Action builder, bool inBuildSettings = true)
        {
            if (inBuildSettings)
            {
                _bundled.Remove(sceneName);
            }
            else
            {
                _bundled.Add(sceneName);
            }
            if (!_buildOrder.Contains(sceneName))
            {
                _buildOrder.Add(sceneName);
            }
            _builders[sceneName] = builder;
        }

        internal static int BuildIndexOf(string sceneName)
        {
            return _builders.ContainsKey(sceneName) && !_bundled.Contains(sceneName) ? _buildOrder.IndexOf(sceneName) : -1;
        }

        internal static SceneData DontDestroyScene
        {
            get { return _dontDestroy ?? (_dontDestroy = new SceneData { Name = "DontDestroyOnLoad", IsLoaded = true }); }
        }

        internal static SceneData SceneForNewObjects()
        {
            if (_building != null)
            {
                return _building;
            }
            if (_active == null)
            {
                _active = new SceneData { Name = "Untitled", IsLoaded = true };
                _loaded.Add(_active);
            }
            return _active;
        }

        public static int sceneCount
        {
            get { return _loaded.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(_loaded[index]);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(_loaded.FirstOrDefault(s => s.Name == name));
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            // Quietly does nothing when no loaded scene has that name or the object has a parent;
            // Unity throws an ArgumentException for a non-root object instead.
            var target = _loaded.FirstOrDefault(s => s.Name == scene.name);
            if (target != null && go.transform.parent == null)
            {
                go.MoveToScene(target);
            }
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            // Progress stays at this fixed 0.1 until ProcessPending runs the whole load in one
            // step and sets it to 1; Unity reports progress rising through the load, holding at
            // 0.9 until activation.
            op.progress = 0.1f;
            _pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Load(sceneName, mode)));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Any loaded scene is queued for unloading here, even the only one left; Unity refuses
            // to unload the last loaded scene.
            var data = _loaded.FirstOrDefault(s => s.Name == scene.name);
            if (data == null)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var op = new AsyncOperation();
            _pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Unload(data)));
            return op;
        }

        internal static void ProcessPending()
        {
            var ready = _pending.ToList();
            _pending.Clear();
            foreach (var entry in ready)
            {
                entry.Key.Complete = entry.Value;
                try
                {
                    entry.Key.Finish();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Builds a scene now; the host starts its first scene this way.</summary>
        public static Scene Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in _loaded.ToList())
                {
                    Unload(old);
                }
            }
            var data = new SceneData { Name = sceneName };
            _loaded.Add(data);
            if (mode == LoadSceneMode.Single || _active == null)
            {
                _active = data;
            }
            Engine.Suspend();
            var outer = _building;
            _building = data;
            try
            {
                _builders[sceneName]();
            }
            finally
            {
                _building = outer;
                Engine.Resume();
            }
            data.IsLoaded = true;
            var scene = new Scene(data);
            sceneLoaded?.Invoke(scene, mode);
            Engine.Broadcast("OnLevelWasLoaded", _buildOrder.IndexOf(sceneName));
            return scene;
        }

        private static void Unload(SceneData data)
        {
            if (!_loaded.Remove(data))
            {
                return;
            }
            foreach (var root in data.Roots.ToList())
            {
                Engine.DestroyNow(root);
            }
            data.IsLoaded = false;
            if (_active == data)
            {
                _active = _loaded.FirstOrDefault();
            }
        }

        internal static void Reset()
        {
            _loaded.Clear();
            _pending.Clear();
            _active = null;
            _building = null;
            _dontDestroy = null;
            sceneLoaded = null;
        }
    }
}
