/*
 * Drives the start-up path from the content manager scene to the menu or the game through a
 * TestHost, covering the licence check, slot choice and privacy consent, and the balance, bundle
 * and login config downloads with their fallbacks. Tests that build the host with null start
 * Scenes.CONTENT_MANAGER themselves, after pointing ServerManager._activeServer at a trimmed
 * server copy or seeding files and PlayerPrefs. Play runs commands frame by frame and returns the
 * printed log, which the tests search along with static state. A second TestHost given the first
 * one's Root shares its stored data and stands for a later launch of the same install.
 */
using System.IO;
using System.Text.RegularExpressions;
using AssetBundles;
using GALMEZA.Survival.SaveLoadModule;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LicenceCheckQuitsTheProgramAtOnce()
        {
            // With the licence flag set, the quit must come before any scene logic runs: the log
            // shows the program stopped at frame 1, even though five seconds are played.
            using (var host = new TestHost(Scenes.CONTENT_MANAGER, withLicence: true))
            {
                var printed = host.Play("wait 5");

                Assert.True(Engine.QuitRequested);
                Assert.Contains("[Application] Quit", printed);
                Assert.Contains("stopped at frame 1", printed);
            }
        }

        [Fact]
        public void FirstSceneBehindTheCheckDownloadsContentForTheChosenSlot()
        {
            using (var host = new TestHost())
            {
                // Picks slot 2. The asserts then expect every start step to have finished: the
                // chosen save id, the balance file, the consent stored as "y", the login config
                // cached in persistentDataPath, and the bundle URL ending in the Bundles/15
                // folder.
                var printed = host.StartToMenu(2);

                Assert.False(Engine.QuitRequested);
                Assert.Equal(2, SaveController.GlobalSaveId);
                Assert.Contains("[BalanceLoader] -> Loaded: BalanceUltimate.db", printed);
                Assert.Equal("y", PlayerPrefs.GetString(PrivacyPolicyUIController.PRIVACY_POLICY_KEY));
                Assert.Contains("Loaded MenuScene", printed);
                var cached = File.ReadAllText(Path.Combine(Application.persistentDataPath, "LoginConfig.txt"));
                Assert.Contains("\"LoginInformation\":\"Stand-in login config\"", cached);
                Assert.EndsWith("/Bundles/15/", AssetBundleManager.BaseDownloadingURL);
                // The menu counts frames per second.
                Assert.Matches(@"Canvas/Fps: FPS (29|30|33)", host.Play("wait 1", "show Canvas/Fps"));
            }
        }

        [Fact]
        public void SlotsShowTheirSaveTimeAndTheConsentWaitsForTheTick()
        {
            using (var host = new TestHost(null))
            {
                // Slot 2 gets an empty save file, because only its write time matters. Slot 2's
                // label must show File.GetLastWriteTime in its default string form. Slot 1 has no
                // file, so its label ends empty, and the check drops carriage returns so that it
                // holds on any line ending.
                var save = Path.Combine(Application.persistentDataPath, "2AndroidGameUltimate.db");
                File.WriteAllText(save, string.Empty);
                HostApp.StartScene(Scenes.CONTENT_MANAGER);

                // Tapping Slot2 leaves only its Selected mark active. Tapping Close before Read is
                // refused as not interactable, so the menu must not load yet.
                var printed = host.Play("wait 1", "show Canvas/ServerChoose", "tap Canvas/ServerChoose/Slot2", "show Canvas/ServerChoose/Slot1/Selected",
                    "show Canvas/ServerChoose/Slot2/Selected", "tap Canvas/ServerChoose/Connect", "wait 3", "tap Canvas/PrivacyPolicy/Close", "wait 3");

                Assert.Contains("Slot2/SaveTime: " + File.GetLastWriteTime(save), printed);
                Assert.Contains("Slot1/SaveTime: \n", printed.Replace("\r", string.Empty));
                Assert.Contains("no active object at Canvas/ServerChoose/Slot1/Selected", printed);
                Assert.DoesNotContain("no active object at Canvas/ServerChoose/Slot2/Selected", printed);
                // The chosen slot is stored under DEFAULT_SERVER_KEY, so a later start can use it
                // without a tap.
                Assert.Equal(2, PlayerPrefs.GetInt(ServerChooseUIController.DEFAULT_SERVER_KEY));
                Assert.Contains("Canvas/PrivacyPolicy/Close is not interactable", printed);
                Assert.DoesNotContain("Loaded MenuScene", printed);

                // Once Read has been tapped, Close is accepted and the start goes on to the menu.
                printed = host.Play("tap Canvas/PrivacyPolicy/Read", "tap Canvas/PrivacyPolicy/Close", "wait 3");

                Assert.Contains("Loaded MenuScene", printed);

                // A second start: the consent, given before, shows no more.
                using (var again = new TestHost(root: host.Root))
                {
                    // Connect is tapped with no slot chosen, so the stored choice is used; the
                    // final show confirms the consent panel never opened.
                    printed = again.Play("wait 1", "tap Canvas/ServerChoose/Connect", "wait 5", "show Canvas/PrivacyPolicy");
                    Assert.Contains("Loaded MenuScene", printed);
                    Assert.Contains("no active object at Canvas/PrivacyPolicy", printed);
                }
            }
        }

        [Fact]
        public void BalanceFallsBackToTheSavedConfigWhenTheServerHasNone()
        {
            using (var host = new TestHost(null))
            {
                // The copy has no Balance folders, and nothing is saved locally, so the balance
                // step reports BA5 and the start stops before the menu.
                ServerManager._activeServer = ServerCopy(host, "Balance");
                HostApp.StartScene(Scenes.CONTENT_MANAGER);

                var printed = host.StartToMenu();

                Assert.Contains("ERROR CODE: BA5", printed);
                Assert.Contains("[BalanceLoader] -> Config loading failed!", printed);
                Assert.DoesNotContain("Loaded MenuScene", printed);
            }
            // A fresh host without a shared root starts from empty storage again.
            using (var host = new TestHost(null))
            {
                ServerManager._activeServer = ServerCopy(host, "Balance");
                // A saved config whose version matches DOWNLOADED_CONFIG_VERSION_KEY (1 and 1) is
                // enough to reach the menu. BA5 is still printed, and no balance file is logged as
                // loaded from the server.
                File.WriteAllText(Path.Combine(Application.persistentDataPath, "BalanceConfig.txt"), "{\"version\":1,\"BalanceFiles\":[\"BalanceUltimate.db\"]}");
                PlayerPrefs.SetInt(BalanceLoader.DOWNLOADED_CONFIG_VERSION_KEY, 1);
                HostApp.StartScene(Scenes.CONTENT_MANAGER);

                var printed = host.StartToMenu();

                Assert.Contains("ERROR CODE: BA5", printed);
                Assert.DoesNotContain("[BalanceLoader] -> Loaded", printed);
                Assert.Contains("Loaded MenuScene", printed);
            }
        }

        [Fact]
        public void ABalanceFileThatFailedIsDownloadedAgainOnTheNextStart()
        {
            using (var host = new TestHost(null))
            {
                var server = ServerCopy(host);
                // The server's balance config is rewritten to version 2 with a file the server
                // lacks, so the first start logs the failure for Missing.db.
                File.WriteAllText(Path.Combine(new System.Uri(server).LocalPath, "Android", "com.torbedex.survival.clans", "Balance", "5", "BalanceConfig.txt"),
                    "{\"version\":2,\"BalanceFiles\":[\"BalanceUltimate.db\",\"Missing.db\"]}");
                ServerManager._activeServer = server;
                HostApp.StartScene(Scenes.CONTENT_MANAGER);
                Assert.Contains("LoadingBundleError: Missing.db", host.StartToMenu());

                // The next start shares the first root and keeps the same server. It is expected
                // to load BalanceUltimate.db from the server again.
                using (var again = new TestHost(null, root: host.Root))
                {
                    ServerManager._activeServer = server;
                    HostApp.StartScene(Scenes.CONTENT_MANAGER);

                    Assert.Contains("[BalanceLoader] -> Loaded: BalanceUltimate.db", again.StartToMenu());
                }
            }
        }

        [Fact]
        public void AMissingBundleShowsTheErrorAndRetryLoadsTheMenu()
        {
            using (var host = new TestHost(null))
            {
                var server = ServerCopy(host);
                var bundles = Path.Combine(new System.Uri(server).LocalPath, "Android", "com.examplestudio.survival.clans", "Bundles", "15");
                // The config asks for gamecore and extras, but extras does not exist on the
                // server. The download fails, the UpdateData panel shows, and the menu is not
                // reached.
                File.WriteAllText(Path.Combine(bundles, "BundlesConfig.txt"), "{\"version\":1,\"BaseBundles\":[\"gamecore\",\"extras\"],\"ManifestBundlesName\":\"Android\"}");
                ServerManager._activeServer = server;
                HostApp.StartScene(Scenes.CONTENT_MANAGER);

                var printed = host.StartToMenu() + host.Play("show Canvas/UpdateData");

                Assert.Contains("Failed downloading bundle extras", printed);
                Assert.Contains("UpdateData/Title: Data is not downloaded!", printed);
                Assert.DoesNotContain("Loaded MenuScene", printed);
                // -1 is the default so that an unset key is told apart from any version written.
                // After the failure, nothing may be stored.
                Assert.Equal(-1, PlayerPrefs.GetInt(BundlesLoader.DOWNLOADED_CONFIG_VERSION_KEY, -1));

                // An empty extras file is enough for the retry. After Retry, the menu loads and
                // the config's version 1 is recorded.
                File.WriteAllText(Path.Combine(bundles, "extras"), string.Empty);
                printed = host.Play("tap Canvas/BundleManager/Retry", "wait 2");

                Assert.Contains("Loaded MenuScene", printed);
                Assert.Equal(1, PlayerPrefs.GetInt(BundlesLoader.DOWNLOADED_CONFIG_VERSION_KEY, -1));
            }
        }

        [Fact]
        public void WithNoLoginConfigTheLoginRetriesFrameAfterFrameUntilTheServerHasIt()
        {
            using (var host = new TestHost(null))
            {
                // The real server address is kept so it can be put back once the login folders
                // have been shown missing.
                var server = ServerManager._activeServer;
                ServerManager._activeServer = ServerCopy(host, "Login");
                HostApp.StartScene(Scenes.CONTENT_MANAGER);

                var printed = host.StartToMenu();

                // More than one "Cant Load Config!" proves the login keeps retrying. The menu
                // still loads meanwhile.
                Assert.True(Regex.Matches(printed, "Cant Load Config!").Count > 1);
                Assert.Contains("Loaded MenuScene", printed);

                ServerManager._activeServer = server;
                // The first wait lets the retry reach the restored server and is left unchecked.
                // Only the next second's log must be free of the error, and the config must then
                // be cached.
                host.Play("wait 1");
                Assert.DoesNotContain("Cant Load Config!", host.Play("wait 1"));
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "LoginConfig.txt")));
            }
        }

        [Fact]
        public void AnOfflineStartAfterAnOnlineOneTakesTheBundlesFromTheCache()
        {
            using (var online = new TestHost())
            {
                online.StartToMenu();
                using (var offline = new TestHost(null, root: online.Root))
                {
                    // The offline server is a real but empty folder, so the config download fails.
                    // The test expects the manifest and GameScene to come from what the online run
                    // cached in the shared root.
                    ServerManager._activeServer = new System.Uri(Directory.CreateDirectory(Path.Combine(online.Root, "empty")).FullName).AbsoluteUri;
                    HostApp.StartScene(Scenes.CONTENT_MANAGER);

                    var printed = offline.StartGame();

                    Assert.Contains("BundlesConfig.txt error", printed);
                    Assert.DoesNotContain("InitializeManifest Error", printed);
                    Assert.Contains("Loaded GameScene", printed);
                }
            }
        }

        /// <summary>A copy of the content server, less one of its folders, as a file:// address.</summary>
        private static string ServerCopy(TestHost host, string without = null)
        {
            // Each call copies the whole server under the host's root. File.Copy does not
            // overwrite, so this is called at most once per root.
            var copy = Path.Combine(host.Root, "cdn");
            foreach (var file in Directory.GetFiles(HostApp.CdnPath, "*", SearchOption.AllDirectories))
            {
                var relative = Path.GetRelativePath(HostApp.CdnPath, file);
                // A folder is excluded only when its name appears as a whole segment between
                // separators. With "Balance", Android/x/Balance/5/BalanceConfig.txt is skipped,
                // while a folder named Balances, or a top-level Balance/... path with no leading
                // separator, is kept. A null name keeps every file.
                if (without == null || !relative.Contains(Path.DirectorySeparatorChar + without + Path.DirectorySeparatorChar))
                {
                    // File.Copy does not create folders, so each file's folder is made first.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(copy, relative)));
                    File.Copy(file, Path.Combine(copy, relative));
                }
            }
            return new System.Uri(copy).AbsoluteUri;
        }
    }
}
