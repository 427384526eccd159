/*
 * Copies the local save files to the cloud service and restores them from it. Initialize builds
 * saveFiles for the current save id, mapping the slot file, the location file and the game
 * database to their paths. When the database is finalized, each listed file that exists is
 * uploaded, and every local save writes a save time into DataBasePrefs. After a successful Google
 * Play connection, Load asks the cloud for every listed key, but only when no save time is stored.
 * Each returned snapshot is written over the local file named by its title.
 */
using System.Collections.Generic;
using System.IO;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using GALMEZA.Services.PlayServices;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival;

namespace GALMEZA.Services.Cloud {
    public class CloudSavesLoader : AutoSingletonMonoBehaviour<CloudSavesLoader> {

        const string SAVE_TIME_NODE_KEY = "SaveTime";

        /// <summary>
        /// Maps each cloud key to a local file path. SaveGameFiles and Load iterate it, so
        /// Initialize must have run through OnSaveIdSetted before either is called.
        /// </summary>
        public Dictionary<string, string> saveFiles;

        

        #region MonoBehaviour API

        public void OnEnable()
        {
            SaveController.OnSaveIdSetted += Initialize;
            GoogleServicesManager.OnConnect += ListenGooglePlayServiciesConnect;
            DataBaseManager.OnDataBaseFinalized += ListenBaseFinalized;
            SaveController.OnSave += ListenSave;
        }

        public void OnDisable() {
            SaveController.OnSaveIdSetted -= Initialize;
            GoogleServicesManager.OnConnect -= ListenGooglePlayServiciesConnect;
            DataBaseManager.OnDataBaseFinalized -= ListenBaseFinalized;
            SaveController.OnSave -= ListenSave;
        }

        void ListenSave(int obj) {
            DataBasePrefs.WriteKey(SAVE_TIME_NODE_KEY, TimeManager.CurrentDateTime);
        }

        void Initialize(int i = 0) {
            Debug.Log("[CloudSavesLoader] -> Initialize");
            // For GlobalSaveId 2 the keys are SaveSlot2 and Location2, each under LoadPath, plus
            // the database name under persistentDataPath.
            saveFiles = new Dictionary<string, string>
            {
                { "SaveSlot" + SaveController . GlobalSaveId , SaveController . LoadPath+"SaveSlot" + SaveController . GlobalSaveId  },
                { "Location" + SaveController . GlobalSaveId , SaveController . LoadPath+"Location" + SaveController . GlobalSaveId  },
                { DataBaseManager.GameDataBaseName()          ,string.Format("{0}/{1}", Application.persistentDataPath,DataBaseManager.GameDataBaseName())}
            };
        }

        void ListenBaseFinalized(){
            SaveGameFiles();
        }

        void ListenGooglePlayServiciesConnect(bool result)
        {
            if (!result)
            {
                Debug.Log(string.Format("[CloudSavesLoader] ListenGooglePlayServiciesConnect {0}", result));
                return;
            }
            if (CloudServicesManager.Instance)
            {
                CloudServicesManager.Instance.LoadAvalibleData();
            }
            Load();
        }
        #endregion

        /// <summary>
        /// Saves game files.
        /// </summary>
        public void SaveGameFiles()
        {
            Wallet.Save();
            foreach (var f in saveFiles)
            {
                // Files not yet on disk are skipped, so a slot that was never saved uploads
                // nothing.
                if (File.Exists(f.Value))
                {
                    Debug.Log("[CloudSavesLoader] -> SaveGameFiles " + f.Key);
                    CloudServicesManager.Instance.SaveData(f.Key, File.ReadAllBytes(f.Value));
                }
            }
        }

        /// <summary>
        /// Load game files.
        /// </summary>
        public void Load()
        {
            Debug.Log("[CloudSavesLoader] -> ################# Load");
            // A stored save time means a local save has already happened, and in that case the
            // cloud copy is not loaded over it.
            if (DataBasePrefs.HasKey(SAVE_TIME_NODE_KEY))
            {
                return;
            }
            foreach (var f in saveFiles) {
                // Loads run asynchronously; each snapshot is written as it arrives through
                // WriteData, which then rereads the wallet.
                CloudServicesManager.Instance.LoadData(f.Key, WriteData);
            }
        }

        void WriteData(GP_Snapshot Snapshot) {
            // The open database is dropped before its file is replaced, so its rollback lands in the
            // old file.
            DataBaseManager.Instance.DropGameDatabase();
            // The snapshot's title names the file under persistentDataPath, and any existing file
            // with that name is replaced.
            File.WriteAllBytes(Application.persistentDataPath + "/" + Snapshot.meta.Title, Snapshot.bytes);
            SaveController.DropCache();
            // The slot holds the restored save now, so the next player start loads it.
            SaveController.IsNewGame = false;
            Wallet.Load();
            Debug.Log("[CloudSavesLoader] Fetching data complete. " + Snapshot.meta.Title);
        }
    }
}
