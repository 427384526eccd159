/*
 * Streams world segment scenes in and out additively around the player. Segments come from the
 * balance database. When the player starts, WaitButton waits for that table, records the player's
 * position on the X-Z plane, queues every segment in range, and requests their loads. After that,
 * each Update checks whether the player has moved more than changeStep * segmentScale since the
 * last check with nothing still pending. If so, ChangeWorld queues newly near scenes and marks far
 * ones for unloading. ToLoadScenes is the pending set: SceneLoaded removes each scene as Unity
 * reports it loaded, and the ToLoadCount setter announces changes.
 */
using GALMEZA.Survival.SeamlessWorld;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using GALMEZA.Survival.Person;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Portable.Singletons;
using GALMEZA.Patterns;

namespace GALMEZA.Survival.SeamlessWorld
{
    //алгоритм загрузки сцен (в движении)
    public class LocationManager_v2 : MonoBehaviour
    {
        /// <summary>
        /// Set to the most recently enabled instance.
        /// </summary>
        public static LocationManager_v2 instance;
        [Header("Сцены:")]
        public List<SeamlessWorld> segments = new List<SeamlessWorld>();

        [Header("Размер сегмента:")]
        public float segmentScale = 100;

        [Header("Шаг проверки (сколько сегментов):")]
        public float changeStep = 1;

        [Header("Обзор (сколько сегментов):")]
        public float visibilityRadius = 250;

        [Header("Игрок:")]
        public Transform player;

        /// <summary>
        /// Stored with y set to zero, so only horizontal movement is measured.
        /// </summary>
        private Vector3 _oldPos;
        private List<string> _scenesToRemove = new List<string>();
        public List<SeamlessWorld> ToLoadScenes = new List<SeamlessWorld>();
        private int _toLoadCount;
        private Coroutine _waitButton;

        void OnEnable()
        {
            instance = this;
            GetMap();
            PlayerStats.OnPlayerStart += OnPlayerStart;
            SceneManager.sceneLoaded += SceneLoaded;
            OnPlayerStart();
        }
        void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
            SceneManager.sceneLoaded -= SceneLoaded;
            if (_waitButton != null)
            {
                StopCoroutine(_waitButton);
                _waitButton = null;
            }
        }


        public static event Action<bool> OnLoadingStateChanged;
        public static event Action<string> OnSceneLoaded;
        public static event Action<string> OnSceneUnloaded;

        public void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Scene names are matched case-insensitively, and only queued scenes raise
            // OnSceneLoaded.
            var deprecated = ToLoadScenes.Where(obj => string.Equals(obj.SceneName, scene.name, System.StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var item in deprecated)
            {
                if (OnSceneLoaded != null)
                {
                    OnSceneLoaded(item.SceneName);
                }
                ToLoadScenes.Remove(item);
            }
            // Reaching 0 here raises OnLoadingStateChanged(false), which ends the loading state.
            ToLoadCount = ToLoadScenes.Count;
        }
        public void GetMap()
        {
            segments.Clear();
            segments = GALMEZA.Survival.DataBase.DataBaseManager.BalanceDataBase.Table<SeamlessWorld>();
        }

        private int ToLoadCount
        {
            get { return _toLoadCount; }
            set
            {
                // The event fires on every change, not just on transitions: 3 to 2 raises true, 2
                // to 0 raises false, and 0 to 0 raises nothing.
                if (value != _toLoadCount && OnLoadingStateChanged != null)
                {
                    OnLoadingStateChanged(value == 0 ? false : true);
                }
                _toLoadCount = value;
            }
        }

        void Update()
        {
            if (player == null)
            {
                return;
            }

            // Scaling by (1,0,1) drops the height. With the defaults, the player must move more
            // than 100 units, and no earlier batch may still be pending.
            if (Vector3.Distance(Vector3.Scale(player.position, Vector3.forward + Vector3.right), _oldPos) > changeStep * segmentScale && ToLoadScenes.Count == 0)
            {
                ChangeWorld();
            }
            // Runs every frame, so scenes marked for removal are handled even when the player is
            // not moving.
            UnloadScenes();

        }

        private void UnloadScenes()
        {
            // Iterates backward, so removing an entry skips none of the others.
            for (int i = _scenesToRemove.Count - 1; i >= 0; i--)
            {
                // Names that are not loaded are simply dropped. OnSceneUnloaded fires when the
                // unload is requested, not when it finishes.
                if (SceneManager.GetSceneByName(_scenesToRemove[i]).isLoaded)
                {
                    SceneManager.UnloadSceneAsync(_scenesToRemove[i]);
                    if (OnSceneUnloaded != null)
                    {
                        OnSceneUnloaded(_scenesToRemove[i]);
                    }
                }
                _scenesToRemove.Remove(_scenesToRemove[i]);
            }
        }

        private void OnPlayerStart()
        {
            // OnEnable also calls this directly, to cover a player who started before this
            // component was enabled.
            if (PersonInput.HasInstance && _waitButton == null)
            {
                _waitButton = StartCoroutine(WaitButton());
            }
        }

        private System.Collections.IEnumerator WaitButton()
        {
            while (segments.Count == 0)
            {
                yield return null;
            }

            Transform playerTransform = PersonInput.Instance.transform;
            _oldPos = Vector3.Scale(playerTransform.position, Vector3.forward + Vector3.right);
            var ws = FindScenesToLoad(_oldPos);
            if (ws.Length > 0)
            {
                yield return AddScene(ws, true);
            }
            ToLoadCount = ToLoadScenes.Count;
            // The player is assigned only after the initial load requests are sent, so Update does
            // nothing until then.
            player = playerTransform;
            _waitButton = null;
        }

        private SeamlessWorld[] FindScenesToLoad(Vector3 oldPos)
        {
            foreach (SeamlessWorld world in segments)
            {
                //Узнаём координаты сегмента уровня с учётом смещения по оси Y (в отрицательную сторону)
                Vector3 segmentPos = (world.IslandRoot * segmentScale) + (Vector3.one - Vector3.up) * world.x / 2;

                // With the defaults and x 50, segments more than 300 units away are marked for
                // unloading. At exactly 300, the segment is still loaded here.
                if (Vector3.Distance(oldPos, segmentPos) > visibilityRadius + world.x)
                {
                    _scenesToRemove.Add(world.SceneName);
                    continue;
                }
                else
                {
                    ToLoadScenes.Add(world);
                }
            }
            ToLoadCount = ToLoadScenes.Count;
            Debug.Log("[LoadcionManager] " + ToLoadScenes.Count + " ISLADS FOUND TO LOAD");
            return ToLoadScenes.ToArray();
        }

        //Выгружаем сцены, если игрок удалился
        private void ChangeWorld()
        {
            _scenesToRemove.Clear();
            _oldPos = Vector3.Scale(player.position, Vector3.forward + Vector3.right);
            // Unlike the initial search, this one uses < below, so a segment at exactly the limit
            // is unloaded.
            visibilityRadius = 200;

            foreach (var world in segments)
            {
                //Узнаём координаты сегмента уровня с учётом смещения по оси Y (в отрицательную сторону)
                Vector3 segmentPos = (world.IslandRoot * segmentScale) + (Vector3.one - Vector3.up) * world.x / 2;

                if (Vector3.Distance(_oldPos, segmentPos) < visibilityRadius + world.x)
                {
                    // Near scenes that are already loaded are left as they are.
                    if (SceneManager.GetSceneByName(world.SceneName).isLoaded)
                    {
                        continue;
                    }
                    else
                    {
                        ToLoadScenes.Add(world);
                    }
                }
                else
                {
                    _scenesToRemove.Add(world.SceneName);
                }

            }
            ToLoadCount = ToLoadScenes.Count;
            StartCoroutine(AddScene(ToLoadScenes.ToArray(), false));
        }

        private System.Collections.IEnumerator AddScene(SeamlessWorld[] scenesToLoad, bool isSave = false)
        {
            foreach (var scene in scenesToLoad)
            {
                // A scene that is already loaded leaves the pending set without a new request.
                if (SceneManager.GetSceneByName(scene.SceneName).isLoaded == true)
                {
                    ToLoadScenes.Remove(scene);
                    continue;
                }
                // Waits for both loader singletons to exist before the first request.
                while (!SceneLoader.Instance)
                {
                    yield return null;
                }

                while (!BundlesLoader.Instance)
                {
                    yield return null;
                }


                SceneLoader.Instance.LoadSceneAsync(scene.SceneName, LoadSceneMode.Additive);

                // The count stays unchanged here, because the requested scene is removed later in
                // SceneLoaded.
                ToLoadCount = ToLoadScenes.Count;
            }

        }
    }
}
