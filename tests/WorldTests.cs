/*
 * Exercises the game world through a TestHost, mostly from Start, which enters the game and skips
 * the opening cutscene. Each test mixes walking and Play commands with direct calls on singletons
 * such as PathManager, BoatManager, PlayerStats and SaveController. They assert on log lines,
 * loaded scenes and component state. Board and TapIsland are the shared steps, and InGame, Give,
 * Attack and Hud come from TestHost through the static using.
 */
using System.Globalization;
using System.Linq;
using GALMEZA.Survival.Boating;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>The world: the boat at x 16 and the global map, streamed islands, wrecks, weather and sound, the cutscene.</summary>
    public class WorldTests
    {
        /// <summary>
        /// Ends in a slash so that child names can be appended directly.
        /// </summary>
        private const string Map = "Canvas/GameUI/GlobalMap/Panel/";

        /// <summary>Into the game, past the new game's opening cutscene.</summary>
        private static TestHost Start()
        {
            var host = InGame();
            // The skip and the one-second wait let the cutscene complete before a test begins.
            host.Play("tap CutsceneCanvas/Skip", "wait 1");
            return host;
        }

        /// <summary>Walks to the boat and uses it: the player gets aboard and the global map opens.</summary>
        private static string Board(TestHost host)
        {
            // Both steps' logs are joined, so a caller can look for lines from either one.
            return host.WalkTo(16f) + host.Use();
        }

        /// <summary>Taps the map where the island's middle shows.</summary>
        private static void TapIsland(TestHost host, string name)
        {
            var island = GameObject.Find("Islands/" + name).GetComponent<IslandInfo>();
            // The island's position is its corner, and half its size gives the middle. For
            // example, position (100, 0, 40) with size (20, 0, 10) gives (110, 0, 45), which the
            // map camera then projects to screen pixels.
            var point = GlobalMapController.Instance.camera.WorldToScreenPoint(island.transform.position + island.size / 2f);
            // Coordinates are rounded to whole pixels. The invariant culture keeps the command
            // text the same on any locale. The short wait lets the touch be handled.
            host.Play(string.Format(CultureInfo.InvariantCulture, "button Map Screen Touch {0:0} {1:0}", point.x, point.y), "wait 0.1");
        }

        [Fact]
        public void TheBoatSailsToAnIslandPickedOnTheGlobalMap()
        {
            using (var host = Start())
            {
                Assert.Contains("[BoatManager] Aboard Boat", Board(host));
                Assert.True(SceneManager.GetSceneByName(Scenes.GLOBAL_MAP).isLoaded);

                TapIsland(host, "Island_Palm");
                var printed = host.Play("show " + Map + "Info");
                Assert.Contains("Info/Name: Palm Island", printed);
                Assert.Contains("Info/Pvp: Disabled", printed);
                // Palm Island is expected to list exactly two resource icons.
                Assert.Equal(2, GameObject.Find(Map + "Info/Resources").GetComponentsInChildren<Image>().Length);

                // Swimming must cost energy. The voyage timer then reads under ten seconds, and
                // after two more seconds the path finishes.
                var energy = PlayerStats.Instance.Energy.CurrentValue;
                printed = host.Play("tap " + Map + "Info/SwimPanel/Swim", "wait 1", "tap " + Map + "BackToGame", "show Canvas/GameUI/Hud/Voyage");
                Assert.Equal("Island_Palm", PathManager.Instance.Data.Destination.Name);
                Assert.Contains("Voyage/Timer: 00:00:0", printed);
                Assert.True(PlayerStats.Instance.Energy.CurrentValue < energy);

                Assert.Contains("[PathManager] -> Finish!", host.Play("wait 2"));
                var boat = BoatManager.Instance.boatController.transform;
                // The boat must end within 2 units of the island's landing point. The player stays
                // parented to it, so still aboard.
                Assert.InRange(Vector3.Distance(boat.position, new Vector3(140.6f, 0f, 46.6f)), 0f, 2f);
                Assert.Equal(boat, PlayerStats.Instance.transform.parent);
            }
        }

        [Fact]
        public void AVoyageNeedsABoatDriftingWearsItAndTheSaveKeepsTheVoyage()
        {
            using (var host = Start())
            {
                // Opened from the HUD without boarding, the map shows a tip instead of the swim
                // panel, because a voyage needs the boat.
                host.Play("tap Canvas/GameUI/Hud/Map", "wait 0.5");
                TapIsland(host, "Island_Reef");
                Assert.True(GameObject.Find(Map + "Info/Tip"));
                Assert.Null(GameObject.Find(Map + "Info/SwimPanel"));
                host.Play("tap " + Map + "BackToGame");

                Board(host);
                TapIsland(host, "Island_Reef");
                var energy = PlayerStats.Instance.Energy.CurrentValue;
                // Drifting wears the boat's durability into 98 to 99.5 after a second, and it must
                // not lower the player's energy.
                host.Play("tap " + Map + "Info/SwimPanel/Drift", "wait 1");
                Assert.InRange(BoatManager.Instance.boatController._durability.CurrentValue, 98f, 99.5f);
                Assert.True(PlayerStats.Instance.Energy.CurrentValue >= energy);

                var end = PathManager.Instance.Data.EndTime;
                SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
                // Data is cleared before LoadAll, so the end time and destination checked next can
                // only come from the save.
                PathManager.Instance.Data = null;
                SaveController.Instance.LoadAll();
                Assert.Equal(end, PathManager.Instance.Data.EndTime);
                Assert.Equal("Island_Reef", PathManager.Instance.Data.Destination.Name);

                // A spot without data rows still gives a voyage, with no destination.
                var wreck = UnityEngine.Object.FindObjectOfType<ShipWreckGenerator>().info;
                // An empty data array still yields a voyage toward the wreck, but its destination
                // has no name.
                wreck.IslandDatas = new IslandInfo.IslandData[0];
                PathManager.Instance.Initialize(PlayerStats.Instance.transform.position, wreck.transform.position, false, wreck);
                host.Play("wait 0.1");
                Assert.Null(PathManager.Instance.Data.Destination.Name);
            }
        }

        [Fact]
        public void IslandsLoadAroundThePlayerAndUnloadBehindTheBoat()
        {
            using (var host = Start())
            {
                // At the start, only the islands near the player are loaded.
                Assert.True(SceneManager.GetSceneByName("Island_Palm").isLoaded);
                Assert.True(SceneManager.GetSceneByName("Island_Reef").isLoaded);
                Assert.False(SceneManager.GetSceneByName("Island_Rock").isLoaded);

                Board(host);
                // The map's Scale is set to 1 before tapping the far island.
                host.Play("set " + Map + "Scale 1", "wait 1");
                TapIsland(host, "Island_Rock");
                // After the fourteen-second swim, Rock is loaded and both islands left behind are
                // unloaded.
                var printed = host.Play("tap " + Map + "Info/SwimPanel/Swim", "wait 14");
                Assert.Contains("[SceneLoader] -> Loaded Island_Rock", printed);
                Assert.False(SceneManager.GetSceneByName("Island_Palm").isLoaded);
                Assert.False(SceneManager.GetSceneByName("Island_Reef").isLoaded);
            }
        }

        [Fact]
        public void AWreckShowsOnTheMapAndItsCratesComeBackAfterARestart()
        {
            using (var host = Start())
            {
                var wreck = UnityEngine.Object.FindObjectOfType<ShipWreckGenerator>();
                Assert.True(wreck.IsActive);
                // The wreck spawns three crates, and the first drops items 10000703 and 10000704.
                // The wreck also has a pointer on the global map.
                Assert.Equal(3, wreck.spawned.Count);
                Assert.Equal(new[] { 10000703, 10000704 }, wreck.spawned[0].GetComponent<GALMEZA.Survival.Interact.DropBase>().DropItems.Select(x => x.Id));
                Assert.True(GlobalMapPointers.Instance.SpawnedInfos.ContainsKey(wreck.transform));
                var crates = wreck.spawned.Select(x => x.transform.position).ToArray();
                var firstWreck = PlayerPrefs.GetString("FIRST_WRECK");

                // After a restart, the crates must come back at the same positions and FIRST_WRECK
                // must be unchanged, so placement repeats across launches.
                host.Restart();
                wreck = UnityEngine.Object.FindObjectOfType<ShipWreckGenerator>();
                Assert.Equal(crates, wreck.spawned.Select(x => x.transform.position));
                Assert.Equal(firstWreck, PlayerPrefs.GetString("FIRST_WRECK"));
            }
        }

        [Fact]
        public void TheDaySoundWeatherAndFiresRunFromTheStart()
        {
            using (var host = new TestHost())
            {
                // StartGame is called directly here rather than through Start, so the cutscene is
                // not skipped. The day cycle must sit between 72% and 73%, and only the fire at x
                // 30 is unlit.
                Assert.Contains("[SoundStateMachine] Ambient -> Beach", host.StartGame());
                Assert.InRange(DayCycleManager.Instance.DayCycle.Percents, 0.72f, 0.73f);
                var fires = UnityEngine.Object.FindObjectsOfType<GameFire>();
                Assert.Equal(new[] { 30f }, fires.Where(x => !x._light.enabled).Select(x => x.transform.position.x));

                // A hit on the tree shows its name; off the home beach the ambient sound turns to the ocean's.
                EquipController.Instance.Equip(Give(13000300, "FlintAxe"));
                host.WalkTo(-12f);
                var printed = host.Play(Attack, "wait 1", "show " + Hud + "TargetInfo");
                Assert.Contains("TargetInfo/Name: Tree", printed);
                // Holding Horizontal at -0.5 for five seconds walks off the beach. Releasing the
                // axis before the last wait lets the ambient state settle.
                Assert.Contains("[SoundStateMachine] Ambient -> Ocean", host.Play("axis Horizontal -0.5", "wait 5", "axis Horizontal 0", "wait 0.2"));

                // Five damage turns the damage overlay on, and it must be off again within 2.2
                // seconds.
                PlayerStats.Instance.DamageReciever.GetDamage(5f, 0f);
                Assert.True(OverlayManager.Instance.DamageImage.enabled);
                host.Play("wait 2.2");
                Assert.False(OverlayManager.Instance.DamageImage.enabled);

                // After four seconds of heavy rain, fog density reaches 0.025 to 0.03, and both
                // rain and storm emit at 50.
                SimpleWeather.Instance.CurrentWeather = SimpleWeather.WeatherType.HeavyRain;
                host.Play("wait 4");
                Assert.InRange(RenderSettings.fogDensity, 0.025f, 0.03f);
                Assert.Equal(50f, GameObject.Find("Weather/Rain").GetComponent<ParticleSystem>().emission.rateOverTimeMultiplier);
                Assert.Equal(50f, GameObject.Find("Weather/Storm").GetComponent<ParticleSystem>().emission.rateOverTimeMultiplier);
            }
        }

        [Fact]
        public void ANewGameOpensWithTheCutsceneOnce()
        {
            using (var host = new TestHost())
            {
                // The cutscene runs on the first start, and skipping it unloads its scene. A
                // restart must not run it again.
                Assert.Contains("[NewGameCutscene] Run", host.StartGame());
                Assert.Contains("[NewGameCutscene] Complete", host.Play("tap CutsceneCanvas/Skip", "wait 0.1"));
                Assert.False(SceneManager.GetSceneByName(Scenes.CUTSCENE).isLoaded);

                Assert.DoesNotContain("[NewGameCutscene] Run", host.Restart());
            }
        }
    }
}
