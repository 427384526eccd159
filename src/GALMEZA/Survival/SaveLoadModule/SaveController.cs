/*
 * Drives saving and loading by raising events that other components handle. When the player
 * starts, an autosave coroutine begins and saves every SAVE_RATE seconds, and saved data is loaded
 * unless IsNewGame is set. GlobalSaveId selects the slot: setting it rebuilds the two
 * BinSaveToFile stores for that slot and raises OnSaveIdSetted. Whether a slot has a save is
 * judged from the database file path, not from these stores.
 */
using System;
using System.IO;
using GALMEZA.Servicies.Database;
using UnityEngine;
using System.Collections;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.Person;
using Random = UnityEngine.Random;

namespace GALMEZA.Survival.SaveLoadModule
{
    public class SaveController : GALMEZA.Portable.Singletons.SingletonMonoBehaviour<SaveController>
    {
        #region Const & static

        public const string locationFileName = "Location";
        /// <summary>
        /// Created lazily per slot. DropCache nulls both, so the next access builds new stores that
        /// read the files again.
        /// </summary>
        static BinSaveToFile _locationKeys;
        public const string keysFileName = "SaveSlot";
        static BinSaveToFile _savedKeys;
        
        [SerializeField] public const float SAVE_RATE = 60;
        [SerializeField] public bool IsSessionSaved;
        /// <summary>
        /// The autosave coroutine, kept so a second player start does not start another loop.
        /// </summary>
        IEnumerator _save;

        #endregion
        
        #region Actions

        public static event Action<int> OnSave;
        public static event Action OnSaveFinished;
        public static event Action<int> OnLoad;
        public static event Action OnLoadFinished;

        #endregion
        
        [SerializeField] public static bool IsNewGame = false;
        
        #region Cashed properties

        public static BinSaveToFile LocationKeys
        {
            // Slot 2 gives persistentDataPath plus "/Location2"; before GlobalSaveId is set, the
            // default 99 is used.
            get => _locationKeys ?? (_locationKeys = new BinSaveToFile(LoadPath + locationFileName + GlobalSaveId));
            private set => _locationKeys = value;
        }

        public static BinSaveToFile SavedKeys
        {
            get => _savedKeys ?? (_savedKeys = new BinSaveToFile(LoadPath + keysFileName + GlobalSaveId));
            private set => _savedKeys = value;
        }

        public static string LoadPath => Application.persistentDataPath + "/";

        #endregion

        #region Handles

        void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStart;
        }

        void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStart;
        }

        void OnApplicationPause(bool state)
        {
            // Pause callbacks with true fire when going to background; saving is skipped until the first
            // autosave has run.
            if ( state == true && IsSessionSaved )
            {
                SaveAll(GlobalSaveId);
            }
        }

        #endregion

        #region Callbacks

        void OnPlayerStart()
        {
            if ( _save == null ) 
            {
                // SAVE_RATE is in seconds, as WaitForSeconds takes it.
                _save = SaveEnumerator(SAVE_RATE);
                StartCoroutine(_save);
            }

            if (IsNewGame == false) LoadAll();
        }

        #endregion

        IEnumerator SaveEnumerator(float waitTime)
        {
            // After one frame, the loop waits the full interval before the first save. With 60,
            // nothing autosaves during the first minute, and IsSessionSaved stays false until
            // then.
            yield return null;
            while ( true )
            {
                yield return new WaitForSeconds(waitTime);
                SaveAll(GlobalSaveId);
                IsSessionSaved = true;
            }
        }

        #region API
        
        public void LoadAll()
        {
            Debug.LogWarning("[SaveController] LoadAll");
            // Subscribers run synchronously within this call, so OnLoadFinished fires after every
            // OnLoad handler has returned.
            OnLoad?.Invoke(GlobalSaveId);
            OnLoadFinished?.Invoke();
        }

        public static event Action levelLoaded;
        
        public void SaveAll(int saveId)
        {
            // The given saveId reaches subscribers as is and need not equal GlobalSaveId.
            OnSave?.Invoke(saveId);
            OnSaveFinished?.Invoke();
            // The slot has a save now, so the next player start loads it.
            IsNewGame = false;
        }
        
        public static string GetSaveTime(int saveId)
        {
            string path = UltimateDataService.GetPath(DataBaseManager.GameDataBaseName(saveId));
            if ( File.Exists(path) )
            {
                // Returns the local last-write time of the slot's database file as text, or an
                // empty string when there is no file.
                return File.GetLastWriteTime(path).ToString();
            }

            return string.Empty;
        }

        public static bool IsAnySaveExist()
        {
            var exist = false;
            // Checks slots 0 to 3; |= evaluates every slot instead of stopping at the first one
            // found.
            for ( int i = 0; i < 4; i++ )
            {
                exist |= IsSaveExist(i);
            }
            return exist;
        }

        public static bool IsSaveExist(int slotID)
        {
            return File.Exists(UltimateDataService.GetPath(DataBaseManager.GameDataBaseName(slotID)));
        }
        
        public static void DropCache()
        {
            SavedKeys = null;
            LocationKeys = null;
        }
        
        #endregion

        #region Singlegonish
        
        public static event Action<int> OnSaveIdSetted;
        
        static int _globalSaveId = 99;
        public static int GlobalSaveId
        {
            get => _globalSaveId;
            set
            {
                _globalSaveId = value;
                // Runs even when the value is unchanged. Records cached in the previous stores are
                // dropped without WriteAll.
                SavedKeys = new BinSaveToFile(LoadPath + keysFileName + GlobalSaveId);
                LocationKeys = new BinSaveToFile(LoadPath + locationFileName + GlobalSaveId);
                Debug.Log("[SaveController] set_GlobalSaveId : " + value);
                OnSaveIdSetted?.Invoke(value);
            }
        }

        #endregion

        #region Randomize
        
        [ContextMenu("RandomizeSave")]
        private void RandomizeSave()
        {
            // Random.Range with integers excludes the upper bound, giving a slot from 1 to 4.
            GlobalSaveId = Random.Range(1, 5);
        }
        
        #endregion
    }
}
