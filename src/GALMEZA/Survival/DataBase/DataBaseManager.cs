/*
 * Owns two lazily opened database connections on a Unity singleton: a balance database and a
 * per-save game database. The game database's file name comes from the global save id, and on
 * first open it creates its tables and converts older save data (key records, locations, inventory
 * and chest tables) into the current row types. Save events from SaveController drive the rest:
 * choosing a save id reopens the database for that slot, and a finished save ends the database
 * work and raises OnDataBaseFinalized. DropGameDatabase closes the connection so the next access
 * reopens it and repeats the setup.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Utilities;
using GALMEZA.Patterns;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.AI;
using GALMEZA.Survival.AI.Tame;
using GALMEZA.Survival.SaveLoadModule;

using UnityEngine;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.DataBase.GameClasses.Build;
using GALMEZA.Survival.Build.Matrix;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.Database.Clases;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Shop;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Plugins.Splunk;
using static GALMEZA.Survival.Statistic.PlayerLevelStatistic;

using SceneManager = UnityEngine.SceneManagement.SceneManager;

namespace GALMEZA.Survival.DataBase
{
    public class DataBaseManager : SingletonMono<DataBaseManager>
    {
        private static string balanceName
        {
            get { return "BalanceUltimate.db"; }
        }
        private UltimateDataService _balanceDataBase;

        public static UltimateDataService BalanceDataBase
        {

            get
            {
                // Created on first access and cached on the singleton, so later reads return the
                // same connection.
                if (Instance._balanceDataBase == null)
                {
                    // The balance database is opened from persistent data when the downloaded
                    // file exists there; otherwise the default location is used.
                    if (System.IO.File.Exists(Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + balanceName))
                    {
                        Debug.LogWarning("[DataBaseManager] -> Connection loaded balance. ");
                        Instance._balanceDataBase = new UltimateDataService(Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar, balanceName);
                    }
                    else
                    {
                        Instance._balanceDataBase = new UltimateDataService(balanceName);
                    }
                }
                return Instance._balanceDataBase;
            }
        }

        private UltimateDataService _gameDataBase;

        public const string DB_POSTFIX = "Ultimate";
        public const string DB_EXT = ".db";

        public const string GAME_DB_KEY = "Game";
        public const string ANDROID_KEY = "Android";
        public const string CONFIG_DB_KEY = "Balance";

        /// <summary>
        /// Builds the game database file name from a save id, defaulting to
        /// SaveController.GlobalSaveId; id 2 gives "2AndroidGameUltimate.db".
        /// </summary>
        public static string GameDataBaseName(int? globalSaveId = null)
        {

            if (globalSaveId == null)
            {
                globalSaveId = SaveController.GlobalSaveId;
            }

            switch (globalSaveId)
            {
                
                // Id 99 is logged as an error, reported with the current stack trace and then
                // replaced by 1, giving "1AndroidGameUltimate.db".
                case 99:
                    Debug.LogError("globalSaveId == 99");
                    GALMEZA.Portable.Singletons.SingletonMonoBehaviour<SplunkController>.Instance.SendException(
                        "(DataBaseManager) globalSaveId == 99",
                        System.Environment.StackTrace);
                    globalSaveId = 1;
                    break;
            }

            return $"{globalSaveId}" + ANDROID_KEY + GAME_DB_KEY + DB_POSTFIX + DB_EXT;
        }

        public static UltimateDataService GameDataBase
        {
            get
            {
                // The whole setup below runs only while no connection is cached: open the file for
                // the current save, create the tables, then run each conversion whose condition
                // holds.
                if (Instance._gameDataBase == null)
                {
                    Instance._gameDataBase = new UltimateDataService( GameDataBaseName());

                    Instance._gameDataBase.CreateTable<UltimateKeyValue>();
                    Instance._gameDataBase.CreateTable<SerialObject>();
                    Instance._gameDataBase.CreateTable<ItemRecord>();
                    Instance._gameDataBase.CreateTable<CraftingData>();
                    Instance._gameDataBase.CreateTable<SmartAISaveData>();
                    Instance._gameDataBase.CreateTable<ShopHistoryData>();
                    Instance._gameDataBase.CreateTable<MatrixData>();
                    Instance._gameDataBase.CreateTable<MatrixPivot>();
                    Instance._gameDataBase.CreateTable<TamedAnimalSaveData>();
                    Instance._gameDataBase.CreateTable<LevelStatisticData>();

                    // Convert save keys
                    if (!GameDataBase.Table<UltimateKeyValue>().Any())
                    {
                        // Reached only when the key table is empty, so a database that already
                        // holds keys is not refilled; reading GameDataBase in that check returns
                        // the connection assigned above instead of opening another.
                        Instance._gameDataBase.RunInTransaction(() =>
                        {
                            foreach (System.Collections.DictionaryEntry record in SaveController.SavedKeys.CurrentRecords)
                            {
                                // Each old value passes through WriteKey, so it is stored as text.
                                DataBasePrefs.WriteKey((string)record.Key, record.Value);
                            }
                        });
                    }

                    // Convert locations
                    if (!GameDataBase.Table<SerialObject>().Any())
                    {
                        // Runs once, while the SerialObject table is empty; each old record key is
                        // cast to int and becomes the object's id.
                        Instance._gameDataBase.RunInTransaction(() =>
                        {
                            foreach (System.Collections.DictionaryEntry record in SaveController.LocationKeys.CurrentRecords)
                            {
                                var serialObject = (Game.SaveLoadModule.SerialObject)record.Value;
                                var ultimateSerialObject =
                                    new GALMEZA.Survival.DataBase.GameClasses.Build.SerialObject(((int)record.Key),
                                        serialObject.ObjectName, serialObject.Position,
                                        serialObject.Rotation);

                                GameDataBase.WriteSingle( ultimateSerialObject, true);
                            }
                        });
                    }

                    // Convert inventory
                    if (Instance._gameDataBase.IsTableExist<InventoryRecord>())
                    {
                         // Runs only while the old InventoryRecord table exists; dropping it in
                         // the same transaction keeps the conversion from repeating on the next
                         // open.
                         Instance._gameDataBase.RunInTransaction(() =>
                         {
                             // Stacks with a count of 0 are discarded before slots are assigned,
                             // so counts of 5, 0, 3 give two items in slots 0 and 1.
                             var records = Instance._gameDataBase.Table<InventoryRecord>().Where(x => x.Count != 0).ToList();
                             // An equipped item goes to handler 1 and any other to handler 0; id,
                             // name, count and durability are kept.
                             var itemRecords = records.Select((x) =>
                                new ItemRecord(
                                    x.Id,
                                    x.Name,
                                    x.Count,
                                    x.EquipedCount > 0 ? 1 : 0,
                                    records.IndexOf(x),
                                    x.Durability));

                             Instance._gameDataBase.Write(itemRecords, true);

                             Instance._gameDataBase.DropTable<InventoryRecord>();
                         });
                    }

                    // Convert chests
                    if (Instance._gameDataBase.IsTableExist<ChestRecord>())
                    {
                         Instance._gameDataBase.RunInTransaction(() =>
                         {
                             var records = Instance._gameDataBase.Table<ChestRecord>();
                             // Each chest item keeps its HandlerId and takes as slot its position
                             // among the rows with that same HandlerId, so a chest holding two
                             // items gets slots 0 and 1; the ChestRecord table is then dropped so
                             // this runs once.
                             var itemRecords = records.Select((x) =>
                                    new ItemRecord(
                                        x.Id,
                                        x.Name,
                                        x.Count,
                                        x.HandlerId,
                                        records.Where(chest => chest.HandlerId == x.HandlerId)
                                        .IndexOf(rec => rec == x), x.Durability)).ToList();

                             Instance._gameDataBase.Write(itemRecords, true);

                             Instance._gameDataBase.DropTable<ChestRecord>();
                         });
                    }
                }
                return Instance._gameDataBase;
            }
            // Assigning null makes the next read reopen the database and repeat the setup above.
            private set => Instance._gameDataBase = value;
        }

        public override void Awake()
        {
            base.Awake();
        }

        public void DropGameDatabase()
        {
            // A connection that cannot begin a transaction still has one open, and its changes do
            // not survive the close below.
            if (_gameDataBase != null && !_gameDataBase.CanBegin)
            {
                Debug.LogError("[DatabaseManager] Hard Drop Cache : Database Was In Transaction. Data Lost.");
            }
            // Closing rolls the transaction back and frees the file's lock for the reopened connection.
            _gameDataBase?.CloseConnection();
            GameDataBase = null;
        }

        public static event Action OnDataBaseFinalized;

        /// <summary>
        /// Each subscription here is removed in OnDestroy, so a destroyed manager stops receiving
        /// save events.
        /// </summary>
        public void OnEnable()
        {
            SaveController.OnSaveFinished += this.ListenSaveFinished;
            SaveController.OnSaveIdSetted += this.ReinitializeDatabase;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            SaveController.OnSaveFinished -= ListenSaveFinished;
            SaveController.OnSaveIdSetted -= this.ReinitializeDatabase;
        }

        /// <summary>
        /// Called when a save id is chosen; i only decides whether this is a new game, while the
        /// reopened file's name comes from SaveController.GlobalSaveId.
        /// </summary>
        private void ReinitializeDatabase( int i)
        {
            SaveController.IsNewGame = !SaveController.IsSaveExist(i);
            // Clearing the cache makes the next line open the database for the new save and run
            // the full setup before Initialzie is called.
            GameDataBase = null;
            GameDataBase.Initialzie();
        }

        /// <summary>
        /// Runs after SaveController finishes a save: End is called on the game database first, and
        /// only then are OnDataBaseFinalized listeners notified.
        /// </summary>
        private void ListenSaveFinished()
        {
            Debug.Log("[DatabaseManager]  ListenSaveFinished");
            GameDataBase.End();
            OnDataBaseFinalized?.Invoke();
        }
    }
}
