/*
 * Checks the data layer. This covers typed lookups in the balance database and sprite names, the
 * key-value store in each slot's game database and when it commits, autosave timing, the move of
 * old save files and tables into the game database, and cloud saves restored on a fresh install.
 * Saves counts save-finished log lines in printed text. Committed opens its own connection to the
 * slot file, so it sees only committed data. Several tests stage files under
 * Application.persistentDataPath before the content manager scene starts, so that startup finds
 * them.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Servicies.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.SaveLoadModule;
using Host;
using Microsoft.Data.Sqlite;
using SQLite4Unity3d;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Balance data, the slot's game DB and key-value store, saving and loading, old saves and cloud saves.</summary>
    public class DataTests
    {
        private static int Saves(string printed)
        {
            // Counts the log line exactly as written, double space included. host.Output
            // accumulates, so counts taken from it are running totals, for example 2 after two
            // saves.
            return Regex.Matches(printed, @"\[DatabaseManager\]  ListenSaveFinished").Count;
        }

        /// <summary>A value as another connection reads it from the slot's file: only what End() committed.</summary>
        private static string Committed(string key)
        {
            // With Pooling=False, each call opens a fresh connection and releases the file when it
            // is disposed, so no pooled handle outlives the check.
            using (var db = new SqliteConnection("Data Source=" + DataBaseManager.GameDataBase.FilePath + ";Pooling=False"))
            {
                db.Open();
                var command = db.CreateCommand();
                command.CommandText = "SELECT Value FROM UltimateKeyValue WHERE Key = $key";
                command.Parameters.AddWithValue("$key", key);
                // ExecuteScalar returns null when no row matches, and as string also yields null
                // for a non-text value. A null result therefore means "not committed".
                return command.ExecuteScalar() as string;
            }
        }

        [Fact]
        public void BalanceDataGivesTypedItemsAndTheirSprites()
        {
            using (var host = new TestHost())
            {
                var printed = host.StartGame();

                Assert.Contains("[DataBaseManager] -> Connection loaded balance.", printed);
                var balance = DataBaseManager.BalanceDataBase;
                // Looks up weapon 13000002 through both the id and a predicate, then checks its
                // typed fields.
                var axe = balance.GetUltimateRecord<Weapon, UltimateData>(13000002, x => x.Id == 13000002);
                Assert.Equal("SkilfulAxe", axe.Name);
                Assert.Equal(20f, axe.Damage);
                Assert.Equal(AttackType.Melee, axe.AttackType);
                // The ids must come back exactly as 10000001 then 10000002, so order matters here.
                Assert.Equal(new[] { 10000001, 10000002 }, balance.GetRecords<UltimateData, UltimateData>(x => x.Value == "Wood" || x.Value == "Stone").Select(x => x.Id));
                Assert.Equal("Axe", SpriteManager.Instance.ToSprite("MakeshiftAxe").name);
                // An unknown sprite name yields null rather than throwing.
                Assert.Null(SpriteManager.Instance.ToSprite("NoSuchItem"));
            }
        }

        [Fact]
        public void TheSlotsGameDbKeepsKeysAndCommitsThemWhenTheSaveEnds()
        {
            using (var host = new TestHost())
            {
                host.StartGame(2);

                // The slot number prefixes the database file name, so slot 2 opens
                // 2AndroidGameUltimate.db.
                Assert.EndsWith("/2AndroidGameUltimate.db", DataBaseManager.GameDataBase.FilePath);
                DataBasePrefs.WriteKey("DATA_TEST", 42);
                Assert.True(DataBasePrefs.HasKey("DATA_TEST"));
                Assert.Equal(42, DataBasePrefs.GetKey<int>("DATA_TEST"));
                // The key can already be read in game but not yet from the file, because it is not
                // committed until the save ends.
                Assert.Null(Committed("DATA_TEST"));

                // Exiting to the menu runs exactly one save, and the value is then stored as the
                // text "42".
                Assert.Equal(1, Saves(host.ExitToMenu()));
                Assert.Equal("42", Committed("DATA_TEST"));

                DataBasePrefs.DeleteKey("DATA_TEST");
                Assert.False(DataBasePrefs.HasKey("DATA_TEST"));
                // A deleted key reads back as the type's default, 0 for int.
                Assert.Equal(0, DataBasePrefs.GetKey<int>("DATA_TEST"));
            }
        }

        [Fact]
        public void AutosaveRunsEveryMinuteAfterThePlayerStartsAndOnPauseAndTheNextStartLoads()
        {
            using (var host = new TestHost())
            {
                var printed = host.StartGame(3);
                // A new game creates its slot's save at once. An empty slot reports an empty save
                // time, and the first start never runs LoadAll.
                Assert.True(SaveController.IsSaveExist(3));
                Assert.False(SaveController.IsSaveExist(2));
                Assert.True(SaveController.IsAnySaveExist());
                Assert.Equal(string.Empty, SaveController.GetSaveTime(2));
                Assert.NotEqual(string.Empty, SaveController.GetSaveTime(3));
                Assert.DoesNotContain("[SaveController] LoadAll", printed);

                Engine.Broadcast("OnApplicationPause", true);
                // The checks at 50 s (0 saves), 65 s (1 save) and 115 s (still 1, the next would
                // fall at 120 s) fit a 60-second autosave.
                host.Play("wait 50");
                Assert.Equal(0, Saves(host.Output));
                host.Play("wait 15");
                Assert.Equal(1, Saves(host.Output));
                host.Play("wait 50");
                Assert.Equal(1, Saves(host.Output));
                // Going to the background saves; coming back does not.
                host.Play("pause true");
                Assert.Equal(2, Saves(host.Output));
                host.Play("pause false");
                Assert.Equal(2, Saves(host.Output));

                // The restart must load the save and leave the player on dry ground, from where
                // the bed is reached 4 units ahead.
                printed = host.Restart();
                Assert.Contains("[SaveController] LoadAll", printed);
                // The continued game stands on the ground where it was saved and walks to the bed.
                printed += host.WalkTo(4f) + host.Use(3f);
                Assert.DoesNotContain("Underwater True", printed);
                Assert.Contains("Interaction Started Bed", printed);
            }
        }

        [Fact]
        public void OldSaveFilesAndInventoryTablesMoveIntoTheGameDb()
        {
            // scene: null keeps the host from starting a scene, so the old files can be written
            // before the game first looks for them.
            using (var host = new TestHost(scene: null))
            {
                var folder = Application.persistentDataPath + "/";
                // Writes a key file and a location file in the older binary format under slot 1's
                // names.
                var keys = new BinSaveToFile(folder + "SaveSlot1");
                keys.SetKey("WALLET_GOLD", 7);
                keys.WriteAll();
                var locations = new BinSaveToFile(folder + "Location1");
                var campfire = new GameObject("Campfire");
                campfire.transform.position = new Vector3(1f, 2f, 3f);
                locations.CurrentRecords.Add(5, new SerialObject(campfire, "Campfire"));
                locations.WriteAll();
                // The using block closes the old database before the game opens the same file.
                using (var old = new SQLiteConnection(folder + "1AndroidGameUltimate.db", SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create))
                {
                    old.CreateTable<InventoryRecord>(CreateFlags.None);
                    old.Insert(new InventoryRecord { Id = 10000001, Name = "Wood", Count = 5 });
                    old.Insert(new InventoryRecord { Id = 10000002, Name = "Stone", Count = 0 });
                    old.Insert(new InventoryRecord { Id = 13000001, Name = "MakeshiftAxe", Count = 1, EquipedCount = 1, Durability = 30 });
                    old.CreateTable<ChestRecord>(CreateFlags.None);
                    // Chest rows carry HandlerId 7, so after the move their ComplexId keys are
                    // expected to begin with "7_".
                    old.Insert(new ChestRecord { Id = 10000002, Name = "Stone", Count = 9, HandlerId = 7 });
                    old.Insert(new ChestRecord { Id = 13000002, Name = "SkilfulAxe", Count = 1, HandlerId = 7, Durability = 80 });
                }
                // Starting the content manager only now makes startup find and move the staged
                // data.
                HostApp.StartScene(Scenes.CONTENT_MANAGER);

                var printed = host.StartGame(1);

                Assert.Contains("[SaveController] LoadAll", printed);
                Assert.Equal(7, DataBasePrefs.GetKey<int>("WALLET_GOLD"));
                var db = DataBaseManager.GameDataBase;
                var fire = db.Table<GALMEZA.Survival.DataBase.GameClasses.Build.SerialObject>().Single(x => x.InstanceId == 5);
                // The campfire's position must survive the move as a parsed Vector3.
                Assert.Equal(("Campfire", new Vector3(1f, 2f, 3f)), (fire.ObjectId, fire.ParsedPosition));
                // ToDictionary throws on a duplicate ComplexId, so each moved row must get its own
                // key.
                var items = db.Table<ItemRecord>().ToDictionary(x => x.ComplexId, x => (x.Id, x.Count, x.Durability));
                Assert.Equal((10000001, 5, 0), items["0_0"]);
                Assert.Equal((13000001, 1, 30), items["1_1"]);
                Assert.Equal((10000002, 9, 0), items["7_0"]);
                Assert.Equal((13000002, 1, 80), items["7_1"]);
                // Once the data has moved, both old tables are gone.
                Assert.False(db.IsTableExist<InventoryRecord>() || db.IsTableExist<ChestRecord>());
            }
        }

        [Fact]
        public void CloudSavesUploadWhenTheSaveEndsAndRestoreOnSignInOnANewDevice()
        {
            const string signIn = "tap Canvas/GameUI/Hud/Social/SignIn";
            string snapshots;
            int gold;
            // The finally block disconnects even when an assertion fails, so the shared connection
            // does not stay signed in.
            try
            {
                using (var host = new TestHost())
                {
                    host.StartGame(1);
                    Wallet.AddCurrency("GOLD", 9);
                    // The gold total is recorded after adding 9, so the second host can compare
                    // against it.
                    gold = Wallet.GetCurrency("GOLD");
                    var printed = host.Play(signIn, "wait 1") + host.ExitToMenu();

                    Assert.Contains("[GooglePlaySavedGamesManager] Saved 1AndroidGameUltimate.db", printed);
                    // The snapshots folder is parked in a unique temp folder while the second host
                    // starts. It is moved back before the content manager scene runs, so that host
                    // begins with a fresh slot but with the uploaded snapshot.
                    snapshots = Path.Combine(Path.GetTempPath(), "game-tests", "snapshots-" + System.Guid.NewGuid().ToString("N"));
                    Directory.Move(Application.persistentDataPath + "/snapshots", snapshots);
                    GooglePlayConnection.Instance.Disconnect();
                }
                using (var host = new TestHost(scene: null))
                {
                    Directory.Move(snapshots, Application.persistentDataPath + "/snapshots");
                    HostApp.StartScene(Scenes.CONTENT_MANAGER);
                    host.StartGame(1);
                    // The fresh slot has no gold key until the cloud data is fetched.
                    Assert.False(DataBasePrefs.HasKey("WALLET_GOLD"));

                    // Signing in fetches the save, shows a dialog and restores the gold. Closing
                    // the dialog leaves the cloud services inactive.
                    var printed = host.Play(signIn, "wait 1", "show Dialogs");
                    Assert.Contains("[CloudSavesLoader] Fetching data complete. 1AndroidGameUltimate.db", printed);
                    Assert.Contains("Title: Fetching saved data.", printed);
                    Assert.Equal(gold, Wallet.GetCurrency("GOLD"));
                    host.Play("tap Dialogs/Small/Panel/Close");
                    Assert.False(CloudServicesManager.Instance.IsActive);

                    printed = host.Restart();
                    Assert.Contains("[SaveController] LoadAll", printed);
                }
            }
            finally
            {
                GooglePlayConnection.Instance.Disconnect();
            }
        }
    }
}
