/*
 * Drives the menu, settings, player name, daily bonus, rate-us and admin screens through a
 * TestHost, which starts the scenes, runs scripted "wait", "tap", "set" and "show" steps and
 * returns everything printed while they ran. Each test checks that printed text, together with
 * PlayerPrefs, the saved files and Unity scene state. Tests that pass null to TestHost first
 * prepare files and then start the content manager scene themselves. Several tests push a saved
 * time into the past, so that a once-a-day or cooldown path becomes due without waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Survival.GameOver;
using GALMEZA.Survival.HelperSystem;
using GALMEZA.Survival.UI.RateUs;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    public class MenuTests
    {
        [Fact]
        public void PlayLoadsTheGameAndAContinuedGameShowsAnAd()
        {
            using (var host = new TestHost())
            {
                // Collects every status the loader reports. The handler is removed right after the
                // run so it can't leak into later tests.
                var loading = new List<bool>();
                Action<bool> listen = loading.Add;
                SceneLoader.OnLoadingStatus += listen;
                var printed = host.StartToMenu() + host.Play("wait 1", "tap Canvas/MainMenu/Play", "wait 3", "show ContentManager/Loading/Panel");
                SceneLoader.OnLoadingStatus -= listen;

                Assert.Contains("[SceneLoader] -> Add To queue 'GameScene'", printed);
                Assert.Contains("[SceneLoader] -> BundlesLoader : Load Started GameScene", printed);
                Assert.True(SceneManager.GetSceneByName(Scenes.GAME_SCENE).isLoaded);
                // Distinct keeps the order in which values first appear, so this proves loading
                // was reported as started (true) before it was reported as finished (false).
                Assert.Equal(new[] { true, false }, loading.Distinct());
                Assert.Contains("no active object at ContentManager/Loading/Panel", printed);
                // A first start has no saved game, so pressing Play must not show an ad.
                Assert.DoesNotContain("[Advertisement] Show", printed);
            }
            using (var host = new TestHost(null))
            {
                // The database file is created before the content manager scene starts, so the
                // start sees an existing save and Play takes the continued-game path that shows
                // the video ad.
                File.WriteAllText(Path.Combine(Application.persistentDataPath, "1AndroidGameUltimate.db"), string.Empty);
                HostApp.StartScene(Scenes.CONTENT_MANAGER);

                var printed = host.StartToMenu() + host.Play("wait 1", "tap Canvas/MainMenu/Play", "wait 3");

                Assert.Contains("[Advertisement] Show video", printed);
                Assert.True(SceneManager.GetSceneByName(Scenes.GAME_SCENE).isLoaded);
            }
        }

        [Fact]
        public void SettingsChangedInTheGameAreSavedToTheFile()
        {
            using (var host = new TestHost())
            {
                // The Settings screen's own Play button closes it. The asserts below check that
                // closing it writes settings.xml with the toggled sound, the new sensitivity and
                // graphics quality 1.
                var printed = host.StartGame() + host.Play("tap Canvas/GameUI/Hud/Pause", "tap Canvas/GameUI/Pause/Settings", "tap Canvas/GameUI/Settings/Sound",
                    "set Canvas/GameUI/Settings/Sensitivity 0.8", "set Canvas/GameUI/Settings/Graphics 1", "tap Canvas/GameUI/Settings/Play");

                var saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "settings.xml"));
                Assert.Contains("<Sound>false</Sound>", saved);
                Assert.Contains("<Sensitivity>0.8</Sensitivity>", saved);
                Assert.Contains("<GraphicsQuality>1</GraphicsQuality>", saved);
                // Graphics quality 1 is also applied straight away, as shown by the shader LOD
                // line.
                Assert.Contains("[ShaderProperties] Shader LOD 100", printed);
            }
        }

        [Fact]
        public void SettingsStartFromTheFileElseFromTheDevicesPreset()
        {
            using (var host = new TestHost(null))
            {
                HostApp.StartScene(Scenes.CONTENT_MANAGER);
                // Listing this machine's device name as a low-end device has to happen before the
                // first frame runs. Then, with no settings file present, the controller picks the
                // low preset and writes quality 0 and a 120 s autosave period.
                UnityEngine.Object.FindObjectOfType<SettingsController>().lowDevicies = new[] { SystemInfo.deviceName };
                host.Play("wait 1");

                var saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "settings.xml"));
                Assert.Contains("<GraphicsQuality>0</GraphicsQuality>", saved);
                Assert.Contains("<AutosavePeriod>120</AutosavePeriod>", saved);

                // Resetting the engine and booting again with the same data and persistent folders
                // under host.Root simulates a fresh app launch that finds the file written above.
                Engine.Reset();
                HostApp.Boot(new HostSettings { DataPath = Path.Combine(host.Root, "data"), PersistentPath = Path.Combine(host.Root, "persistent") }, false);
                HostApp.StartScene(Scenes.CONTENT_MANAGER);
                var printed = host.Play("wait 1");

                // The launch reads the file back. Sound and Sensitivity hold the values written
                // with the preset.
                Assert.Contains("Deserialization... Sound True Sensitivity 0.5 GraphicsQuality 0 AutosavePeriod 120", printed);
            }
        }

        [Fact]
        public void GenderAndANameOfTwelveLettersOrDigitsAreKept()
        {
            using (var host = new TestHost())
            {
                var printed = host.StartToMenu() + host.Play("wait 1");
                // A new player is given the default name, and only its start is checked.
                Assert.StartsWith(PlayerNameManager.DEFAULT_PLAYER_NAME, PlayerPrefs.GetString(PlayerNameManager.NAME_KEY));

                // Three names follow in turn. "Bob" is accepted. "Bad-name!" has characters other
                // than letters and digits. "Abcdefghijklm" has 13 characters, one over the limit.
                printed += host.Play("tap Canvas/Gender/Panel/Female", "show Canvas/Gender/Panel", "set Canvas/PlayerName/Field Bob",
                    "set Canvas/PlayerName/Field Bad-name!", "set Canvas/PlayerName/Field Abcdefghijklm");

                Assert.Equal((int)Gender.Female, PlayerPrefs.GetInt(GenderChooseUIContoller.GENDER_KEY));
                Assert.Contains("no active object at Canvas/Gender/Panel", printed);
                Assert.Equal("Bob", PlayerPrefs.GetString(PlayerNameManager.NAME_KEY));
                // Each rejected name leaves the field showing "WRONG INPUT", and the stored name
                // stays "Bob".
                Assert.Equal("WRONG INPUT", UnityEngine.Object.FindObjectOfType<PlayerNameManager>().InputField.text);
                // With no saved-games connection, reading the name from saved games fails and logs
                // this line instead of throwing.
                Assert.Contains("Disconnected! Cant Load Key: PLAYER_NAME", printed);
            }
        }

        [Fact]
        public void ANameIsMirroredToSavedGamesAndAWrongOneBringsItBack()
        {
            using (var host = InGame())
            {
                // Signed in from the game's admin panel, then back to the menu.
                var printed = host.Play("tap Canvas/GameUI/Hud/Admin", "tap Canvas/GameUI/Admin/GooglePlay/Connect") + host.ExitToMenu()
                    + host.Play("set Canvas/PlayerName/Field Bob", "set Canvas/PlayerName/Field Bad-name!", "wait 1");
                // The connection the admin panel opened is dropped here.
                GooglePlayConnection.Instance.Disconnect();

                Assert.Contains("[GooglePlaySavedGamesManager] Saved PLAYER_NAME", printed);
                // After "Bad-name!" is rejected, the field gets back the last good name that was
                // mirrored to saved games.
                Assert.Equal("Bob", UnityEngine.Object.FindObjectOfType<PlayerNameManager>().InputField.text);
            }
        }

        [Fact]
        public void DialogShowsInErrorSceneAndItsCancelClosesIt()
        {
            using (var host = InGame())
            {
                // Connecting loads ErrorScene with a small dialog that has only a Cancel button.
                // The test taps it, checks that the dialog is gone, and then disconnects.
                var printed = host.Play("tap Canvas/GameUI/Hud/Admin", "tap Canvas/GameUI/Admin/GooglePlay/Connect", "wait 1", "show Dialogs",
                    "tap Dialogs/Small/Panel/Close", "show Dialogs/Small", "tap Canvas/GameUI/Admin/GooglePlay/Disconnect");

                Assert.Contains("Loaded ErrorScene", printed);
                Assert.Contains("Dialogs/Small/Panel/Title: Fetching saved data.", printed);
                Assert.Contains("Dialogs/Small/Panel/Close/Text: Cancel", printed);
                Assert.DoesNotContain("Dialogs/Small/Panel/Action", printed);
                Assert.Contains("no active object at Dialogs/Small", printed);
            }
        }

        [Fact]
        public void DailyBonusOpensOnceADayAndTakingItGrantsTheDaysReward()
        {
            using (var host = new TestHost())
            {
                // Take is tapped twice on purpose. The second tap should find the button already
                // hidden.
                var printed = host.StartToMenu() + host.Play("wait 1", "show DailyBonus", "tap DailyBonus/Take", "tap DailyBonus/Take", "show DailyBonus/Day1", "tap DailyBonus/Close", "wait 1");

                // Day 1 pays 50 soft currency, which lands in an empty wallet. Day 2's tile shows
                // a count of 3.
                Assert.Contains("DailyBonus/Day1/Count: 50", printed);
                Assert.Contains("DailyBonus/Day2/Count: 3", printed);
                Assert.Contains("[Wallet] +50 SOFT = 50", printed);
                // Take hides once taken, so the second tap pays nothing.
                Assert.Contains("no active object at DailyBonus/Take", printed);
                // Exactly one ShopManager activation line proves that the double tap granted day 1
                // only once.
                Assert.Single(printed.Split('\n'), x => x.Contains("[ShopManager] -> Activate"));
                // A reminder is scheduled 86400 s ahead, which is 24 hours, for the next gift.
                Assert.Contains("Scheduled 2 \"Take your gift!\" in 86400 s", printed);
                Assert.Contains("DailyBonus/Day1/Received/Mark: Received", printed);
                Assert.False(SceneManager.GetSceneByName(Scenes.DAILY_BONUS).isLoaded);

                // Going to the game and back on the same day must not open the bonus scene again.
                printed = host.Play("tap Canvas/MainMenu/Play", "wait 3") + host.ExitToMenu();

                Assert.Contains("Loaded MenuScene", printed);
                Assert.DoesNotContain("Loaded DailyBonus", printed);

                // The next day's bonus comes the next day.
                GALMEZA.Services.DailyBonus.DailyBonusData.time.StartTime = TimeManager.CurrentDateTime.AddSeconds(-1);
                // With the bonus start time one second in the past, the next day is due, so
                // returning to the menu opens DailyBonus and day 2 grants its item.
                printed = host.Play("tap Canvas/MainMenu/Play", "wait 3") + host.ExitToMenu() + host.Play("tap DailyBonus/Take", "show DailyBonus/Day2");
                Assert.Contains("Loaded DailyBonus", printed);
                Assert.Contains("[ShopManager] -> Activate: | ADD_ITEM | DriedMeat", printed);
                Assert.Contains("DailyBonus/Day2/Received/Mark: Received", printed);
            }
        }

        [Fact]
        public void RateUsShowsAfterTheTutorialAndCooldownUntilAnsweredNo()
        {
            using (var host = new TestHost())
            {
                // The Rate Us button in settings is the route to the window. It is reused after
                // each change of state.
                var rateUs = new[] { "tap Canvas/GameUI/Hud/Pause", "tap Canvas/GameUI/Pause/Settings", "tap Canvas/GameUI/Settings/RateUs", "wait 1" };
                var printed = host.StartGame() + host.Play(rateUs);
                // Before the tutorial is complete the window never opens.
                Assert.DoesNotContain("Loaded RateUsWindow", printed);

                GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<HelperController>.Instance.CompleteTutorial();
                printed = host.Play(rateUs);
                // Completing the tutorial alone is not enough, because the cooldown has not passed
                // yet.
                Assert.DoesNotContain("Loaded RateUsWindow", printed);

                // Five minutes on.
                Make.Set(RateUsManager.Instance, "_cooldownTime", TimeManager.CurrentDateTime.AddMinutes(-1));
                // Later closes the window, saves the Later state and unloads the RATE_US scene.
                printed = host.Play(rateUs) + host.Play("show RateUs", "tap RateUs/Later", "wait 1");
                Assert.Contains("RateUs/Question: Do you like the game? Rate us!", printed);
                Assert.Equal((int)RateUsState.Later, PlayerPrefs.GetInt("RateUsWindowState"));
                Assert.False(SceneManager.GetSceneByName(Scenes.RATE_US).isLoaded);

                Make.Set(RateUsManager.Instance, "_cooldownTime", TimeManager.CurrentDateTime.AddMinutes(-1));
                // Moving the cooldown into the past again reopens the window, and this time No is
                // saved.
                printed = host.Play(rateUs) + host.Play("tap RateUs/No", "wait 1");
                Assert.Equal((int)RateUsState.No, PlayerPrefs.GetInt("RateUsWindowState"));

                Make.Set(RateUsManager.Instance, "_cooldownTime", TimeManager.CurrentDateTime.AddMinutes(-1));
                printed = host.Play(rateUs);
                // Once the answer is No, the window stays closed even after the cooldown has
                // passed.
                Assert.DoesNotContain("Loaded RateUsWindow", printed);
            }
        }

        [Fact]
        public void AdminPanelSetsCheatsAndOpensTheFriendsScene()
        {
            using (var host = new TestHost())
            {
                // Immortal is a toggle: the first tap sets DisableGameOver and the second tap
                // clears it.
                var printed = host.StartGame() + host.Play("tap Canvas/GameUI/Hud/Admin", "tap Canvas/GameUI/Admin/Game/Immortal");
                Assert.True(GameOverManager.DisableGameOver);

                // Frame rate and resolution scale are applied as soon as their fields are set.
                // Friends opens its own scene, and Close hides the admin panel.
                printed += host.Play("tap Canvas/GameUI/Admin/Game/Immortal", "set Canvas/GameUI/Admin/Game/FrameRate 30", "set Canvas/GameUI/Admin/Resolution 0.7",
                    "tap Canvas/GameUI/Admin/Friends", "wait 1", "show GoogleFriends", "tap Canvas/GameUI/Admin/Close", "show Canvas/GameUI/Admin");

                Assert.False(GameOverManager.DisableGameOver);
                Assert.Equal(30, Application.targetFrameRate);
                Assert.Contains("[ResolutionManager] Scale 0.7", printed);
                Assert.Contains("GoogleFriends/Title: Google Play friends", printed);
                Assert.Contains("no active object at Canvas/GameUI/Admin", printed);
            }
        }
    }
}
