/*
 * Drives the GameScene player end to end through TestHost. Each fact starts a game with InGame,
 * then acts through host.WalkTo, Use and scripted Play commands, and checks singleton state,
 * inventory records, printed log text and scene objects. Item reads the inventory record for an
 * id, so counts show what a drop, gift or catch added. Several facts save, reload the scene or
 * restart the host, then rewrite a stored time or a private timer to the past, so the next load or
 * frame sees an expired wait at once. The host is disposed at the end of each using block.
 */
using System;
using System.Linq;
using GALMEZA.Portable.Singletons;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Fishing;
using GALMEZA.Survival.GameOver;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Interact.Farm;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Person.Level;
using GALMEZA.Survival.SaveLoadModule;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>The player's jobs in GameScene; the world row beside the spawn: -12 tree, -8 crate, -4 bush, 4 bed, 8 farm, 12 Christmas tree, 20 water.</summary>
    public class PlayerTests
    {
        /// <summary>
        /// Finds the inventory record whose Id matches. The fishing loop compares the result to
        /// null to tell that nothing of that id has been caught yet.
        /// </summary>
        private static ItemRecord Item(int id)
        {
            return Storage.inventoryStorage.FilteredRecord(x => x.Id == id);
        }

        [Fact]
        public void SleepingSetsTheRespawnPointAndProgressesStatsAndTheDay()
        {
            using (var host = InGame())
            {
                var stats = PlayerStats.Instance;
                // The day value and hunger are read before sleeping, so the asserts below check
                // the change rather than absolute values.
                var day = SingletonMonoBehaviour<DayCycleManager>.Instance.DayCycle.CurrentValue;
                var hunger = stats.Hunger.CurrentValue;

                host.WalkTo(4f);
                // Standing at x 4 puts the bed in reach, which the HUD shows by activating its Use
                // button.
                Assert.True(GameObject.Find(Hud + "Controlls/ControllsPanel/Use"));
                var printed = host.Use(3f);

                Assert.Contains("Interaction Started Bed", printed);
                // One sleep costs about 300 hunger, with five units of slack either way, and moves
                // the day cycle forward by 360 to 365.
                Assert.InRange(stats.Hunger.CurrentValue, hunger - 305f, hunger - 295f);
                Assert.InRange(SingletonMonoBehaviour<DayCycleManager>.Instance.DayCycle.CurrentValue, day + 360f, day + 365f);
                Assert.True(Events.IsEventRecived("Sleep"));
                // The private spawn location moves to the bed's x of 4, so a later death would
                // respawn there.
                Assert.Equal(4f, ((Vector3)Get(GameOverManager.Instance, "_spawnLocation")).x, 1);
            }
        }

        [Fact]
        public void TheJoystickMovesThePlayerAndTheRunCrouchAndLookControlsChangeIt()
        {
            using (var host = InGame())
            {
                var player = GameScene.Player.transform;
                var z = player.position.z;
                var orbit = GameObject.Find("OrbitCamera").transform;
                // Half stick forward for 0.9 seconds walks about 2.7 to 3.1 units along z. The
                // orbit camera stays 3 units from the world origin and is tilted.
                host.Play("axis Vertical 0.5", "wait 0.9", "axis Vertical 0");
                Assert.InRange(player.position.z - z, 2.7f, 3.1f);
                Assert.Equal(3f, orbit.position.magnitude, 3);
                Assert.NotEqual(0f, orbit.eulerAngles.x);

                z = player.position.z;
                // Run roughly doubles the distance for the same input, to 5.2 to 6.2 units.
                host.Play("tap " + Hud + "Controlls/ControllsPanel/Run", "axis Vertical 0.5", "wait 0.9", "axis Vertical 0");
                Assert.InRange(player.position.z - z, 5.2f, 6.2f);

                z = player.position.z;
                // Crouch cuts the distance to about half of walking, 1.3 to 1.6 units, and sets
                // Invisibility to 1.
                host.Play("tap " + Hud + "Controlls/ControllsPanel/Crouch", "axis Vertical 0.5", "wait 0.9", "axis Vertical 0");
                Assert.InRange(player.position.z - z, 1.3f, 1.6f);
                Assert.Equal(1f, PlayerStats.Instance.Invisibility);

                // A jump lifts the player to a height between 1.5 and 2.5 within 0.2 seconds.
                host.Play("button Jump", "wait 0.2");
                Assert.InRange(player.position.y, 1.5f, 2.5f);

                var compass = GameObject.Find(Hud + "Compass").transform;
                // A one-second horizontal screen drag turns the player, and PlayerTarget takes the
                // same yaw. The compass strip shifts by -1.6 per degree, so a yaw of 10 puts it at
                // x -16.
                host.Play("wait 1", "axis Screen Touch X 1", "wait 1", "axis Screen Touch X 0", "wait 0.1");
                Assert.NotEqual(0f, player.eulerAngles.y);
                Assert.Equal(player.eulerAngles.y, GameObject.Find("PlayerTarget").transform.eulerAngles.y, 3);
                Assert.Equal(-player.eulerAngles.y * 1.6f, compass.localPosition.x, 2);

                // Looking up stops at the pitch limit, 60 degrees.
                orbit.rotation = Quaternion.Euler(-58f, 0f, 0f);
                // Full stick up for a second would pass -60, but the clamp holds the pitch there,
                // and Unity reports a pitch of -60 as 300 in eulerAngles.
                host.Play("axis Vertical 1", "wait 1", "axis Vertical 0");
                Assert.Equal(300f, orbit.eulerAngles.x, 1);
            }
        }

        [Fact]
        public void PickingTheBushGivesItsDropAndExperienceAndItComesBackAfterItsRespawnTime()
        {
            using (var host = InGame())
            {
                host.WalkTo(-4f);
                var printed = host.Use();

                Assert.Contains("Interaction Started Bush", printed);
                // The drop is reported through the GetItem event, with its count as the string
                // "2", and the same two items land in the inventory.
                Assert.Equal("2", Events.GetEventValue("GetItem14000301"));
                Assert.Equal(2, Item(14000301).Count);
                Assert.False(GameObject.Find("Bush"));
                // 4 for the bush and half as much again from the daily experience bonus.
                Assert.Equal(6f, PlayerLevelManager.Instance.Experience);
                // Six experience still shows as level 1.
                Assert.Contains("1 LVL", host.Play("show " + Hud + "Level"));

                // The next visit of the island finds the bush gone until its respawn time has passed.
                SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
                UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.GAME_SCENE);
                host.Play("wait 3");
                // After a three-second wait for the scene, the bush is still missing because its
                // respawn time lies ahead.
                Assert.False(GameObject.Find("Bush"));
                // Rewriting this stored time to one second ago lets the next load bring the bush
                // back as an active drop.
                DataBasePrefs.WriteKey(Scenes.GAME_SCENE + 302, TimeManager.CurrentDateTime.AddSeconds(-1).ToString());
                UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.GAME_SCENE);
                host.Play("wait 3");
                Assert.True(GameObject.Find("Bush").GetComponent<DropBase>().IsActive);
            }
        }

        [Fact]
        public void TheAxeCutsTheTreeForLogsUntilItFalls()
        {
            using (var host = InGame())
            {
                // Give returns the new axe record, which is equipped at once. At x -12 the tree is
                // in reach, and the crosshair switches to its attack state.
                EquipController.Instance.Equip(Give(13000300, "FlintAxe"));
                host.WalkTo(-12f);
                Assert.Equal(GALMEZA.Survival.CrossHair.CrossHairUIController.CrossHairState.CanAttack, GALMEZA.Survival.CrossHair.CrossHairUIController.Instance.CurrentState);

                // One swing raises Attack300, reaches the combo's peak, drops two logs and takes
                // one point of durability, from 50 to 49.
                var printed = host.Play(Attack, "wait 1");
                Assert.True(Events.IsEventRecived("Attack300"));
                Assert.Contains("[AttackCombo] OnAttackPeak", printed);
                Assert.Equal(2, Item(10000300).Count);
                Assert.Equal(49, EquipController.Instance.equipStorage.FilteredRecord(x => x.Id == 13000300).Durability);

                // Two more swings bring the logs to six, two per swing, and fell the tree.
                host.Play(Attack, "wait 1", Attack, "wait 1");
                Assert.Equal(6, Item(10000300).Count);
                Assert.False(GameObject.Find("Tree"));
                // 10 experience for each log drop, and half as much again from the daily bonus.
                var level = host.Play("show " + Hud + "Level", "show " + Hud + "Statistics");
                Assert.Contains("Level/Text: 2 LVL", level);
                Assert.Contains("Level : 2", level);
            }
        }

        [Fact]
        public void BoostButtonsHealAndSpeedThePlayerUp()
        {
            using (var host = InGame())
            {
                var health = PlayerStats.Instance.DamageReciever.Health;
                // Health is set to 100 so the heal's gain is visible: one tap adds 100.
                health.CurrentValue = 100f;
                host.Play("tap " + Hud + "Boosts/Heal");
                Assert.Equal(200f, health.CurrentValue, 0);

                // Regeneration adds about 2 per second, so 200 becomes 228 to 236 after 15 seconds
                // and 268 to 273 after 35.
                host.Play("tap " + Hud + "Boosts/Regeneration", "wait 15");
                Assert.InRange(health.CurrentValue, 228f, 236f);
                host.Play("wait 20");
                Assert.InRange(health.CurrentValue, 268f, 273f);

                // A second speed-up replaces the first instead of compounding it.
                host.Play("tap " + Hud + "Boosts/Speedup", "tap " + Hud + "Boosts/Speedup");
                Assert.Equal(1.5f, GameScene.Player.GetComponent<PersonController>().Speed.CurrentValue);
            }
        }

        [Fact]
        public void DyingShowsTheCountdownAndCrystalsBuyTheRespawnAtTheSpawnPoint()
        {
            using (var host = InGame())
            {
                var stats = PlayerStats.Instance;
                // At x 2 no bed is used, so the spawn point stays where the respawn below puts the
                // player, at x 0.
                host.WalkTo(2f);
                // With hunger and thirst empty and one health point left, the stat drain kills the
                // player within the two-second wait.
                stats.Hunger.CurrentValue = stats.Thirst.CurrentValue = 0f;
                stats.DamageReciever.Health.CurrentValue = 1f;

                var dead = host.Play("wait 2", "show Canvas/GameUI/GameOver");
                // The countdown starts just under two minutes and the respawn price is 47
                // crystals. The HUD stats are hidden while the game-over screen is up.
                Assert.Contains("Timer: Respanw in: 00:01:5", dead);
                Assert.Contains("Crystals: 47", dead);
                Assert.Contains("no active object", host.Play("tap " + Hud + "Stats/Health"));

                // Adding 100 SOFT covers the price. The respawn deducts exactly 47, puts the
                // player at x 0 and refills hunger to a quarter.
                Wallet.AddCurrency("SOFT", 100);
                var respawned = host.Play("tap Canvas/GameUI/GameOver/Respawn", "wait 0.1");
                Assert.Contains("[Wallet] -47 SOFT", respawned);
                Assert.Equal(0f, GameScene.Player.transform.position.x, 1);
                Assert.Equal(0.25f, stats.Hunger.Percents, 2);
            }
        }

        [Fact]
        public void TheRodCastOnTheWaterCatchesAFishWhenPulledInTheBiteAndTheSessionEndsWithAFishWhenTheTimeRunsOut()
        {
            using (var host = InGame())
            {
                // The crate gives the rod and the worms.
                host.WalkTo(-8f);
                host.Use();
                // The rod from the crate is equipped, and x 20 puts the water in reach of the
                // cast.
                EquipController.Instance.Equip(Item(13000306));
                host.WalkTo(20f);

                // A cast followed by three seconds lands the float, and the fishing panel asks the
                // player to wait for a bite.
                var cast = host.Play(Attack, "wait 3", "show Canvas/GameUI/Fishing");
                Assert.Contains("ProcessThrowWater", cast);
                Assert.Contains("Fishing/Title: Wait for the bite.", cast);
                // Item returns null until a fish is held. The loop therefore taps Pull every
                // quarter second for at most 120 rounds, or 30 seconds of game time, and stops at
                // the first catch.
                for (int i = 0; i < 120 && Item(14000300) == null; i++)
                {
                    host.Play("wait 0.25", "tap Canvas/GameUI/Fishing/Pull/Pull");
                }

                Assert.Equal(1, Item(14000300).Count);
                // The bite put the pull's image at a random spot within its limits.
                var spot = ((RectTransform)GameObject.Find("Canvas/GameUI").transform.Find("Fishing/Pull/Rotate")).anchoredPosition.x;
                // Zero would mean the bite never moved the image; any other spot has to fall
                // within -200 to 200.
                Assert.True(spot != 0f && spot >= -200f && spot <= 200f);
                Assert.True(Events.IsEventRecived("GetItem14000300"));
                // The catch ends the session and brings the HUD stats back.
                Assert.False(FishingSystem.Instance.IsActive);
                Assert.Contains("Hud/Stats", host.Play("show " + Hud + "Stats"));

                // A tap draws the rod in; the next cast, left alone, runs out of time and ends with a fish.
                host.Play(Attack, "wait 1", Attack, "wait 64");
                Assert.False(FishingSystem.Instance.IsActive);
                // The 64-second wait lets that cast's time run out, and the fish it ends with
                // brings the count to 2.
                Assert.Equal(2, Item(14000300).Count);
            }
        }

        [Fact]
        public void TheChristmasTreeGivesItsGiftsADayAfterItWasVisited()
        {
            using (var host = InGame())
            {
                host.WalkTo(12f);
                host.Use();
                // Using the tree starts a day-long wait, shown as 23:59:5x on its timer canvas.
                Assert.Contains("TimeCanvas(Clone)/Text: 23:59:5", host.Play("show XMassTree"));

                // Setting the private grow time one second into the past, then letting half a
                // second pass, readies the gifts without a real day.
                GameObject.Find("XMassTree").GetComponent<XMassInteractable>()._growTime = TimeManager.CurrentDateTime.AddSeconds(-1);
                host.Play("wait 0.5");
                var printed = host.Use();

                Assert.Contains("Interaction Started XMassGifts", printed);
                // The gifts are one of item 10000303 and three of item 14000303.
                Assert.Equal(1, Item(10000303).Count);
                Assert.Equal(3, Item(14000303).Count);
            }
        }

        [Fact]
        public void TheCrateGivesItsLootAndAFullInventoryLeavesTheRestInASack()
        {
            using (var host = InGame())
            {
                // Eleven stacks of 30 wheat fill the inventory, so the crate's loot has no room.
                for (int i = 0; i < 11; i++)
                {
                    Give(10000302, "Wheat", 30);
                }
                host.WalkTo(-8f);
                host.Use();
                var shown = host.Play("show " + Hud + "ItemsLog", "show Canvas/Tips");
                // The items log still reports the axe as dropped, and a tip says the inventory is
                // full. The loot goes into a Sack instead, in the listed order.
                Assert.Contains("Log(Clone)/Text: FlintAxe x1 dropped.", shown);
                Assert.Contains("Inventory is full!", shown);
                var sack = GameObject.Find("Sack(Clone)").GetComponent<DropBase>();
                Assert.Equal(new[] { "FlintAxe", "Worm", "FishingRod", "HuntingBow", "FlintArrow" }, sack.DropItems.Select(x => x.Name).ToArray());

                // Discarding 60 wheat, two full stacks, frees room. Using the sack then hands its
                // loot to the inventory, including five of item 16000303.
                ItemStorageManager.Discard(Item(10000302), 60);
                Assert.Contains("Interaction Started Sack", host.Use());
                Assert.Equal(5, Item(16000303).Count);
            }
        }

        [Fact]
        public void SeedsPlantedInTheFarmPlotGrowForAnHourAndAreThenGathered()
        {
            using (var host = InGame())
            {
                // Two seeds: one is planted, and the second checks that the busy plot takes no
                // more.
                Give(10000301, "Seeds", 2);
                host.WalkTo(8f);
                // Pushing the use stick shows the SmartUse menu, whose option here is Plant.
                // Releasing it opens the inventory with a transfer slot that asks for seeds.
                var menu = host.Play("axis Use X Axis 1", "wait 0.1", "show " + Hud + "SmartUse");
                Assert.Contains("Options/Option(Clone): Plant", menu);
                var inventory = "Canvas/GameUI/PlayerCanvas/InventoryMenu/";
                Assert.Contains("Transfer/Tip: Place Seeds here.", host.Play("axis Use X Axis 0", "wait 0.5", "show " + inventory + "Transfer"));

                // The plant steps select the first inventory slot, move it into the transfer slot
                // and close the menu. They are reused for each later planting.
                var plant = new[] { "tap " + inventory + "Inventory/Grid/Slot(Clone)", "tap " + inventory + "Transfer/Move", CloseMenu, "wait 1" };
                host.Play(plant);
                Assert.Equal(1, Item(10000301).Count);
                // Planting uses one seed and starts an hour-long timer, shown as 00:59:5x.
                Assert.Contains("TimeCanvas(Clone)/Text: 00:59:5", host.Play("show FarmPlot"));

                // The timer runs on over a reload, and the plot in reach doesn't take new seeds.
                var reloaded = host.Restart() + host.Use(1f) + host.Play(plant) + host.Play("show FarmPlot");
                Assert.Contains("TimeCanvas(Clone)/Text: 00:59:", reloaded);
                Assert.Equal(1, Item(10000301).Count);
                // Moving the private grow time into the past shows Grown! after the next timer
                // refresh.
                GameObject.Find("FarmPlot").GetComponent<FarmInteractable>()._growTime = TimeManager.CurrentDateTime.AddSeconds(-1);
                Assert.Contains("TimeCanvas(Clone)/Text: Grown!", host.Play("wait 1.1", "show FarmPlot"));
                // Gathering gives three wheat and returns the planted seed, so seeds go back to 2,
                // and the empty plot offers Plant again.
                var gathered = host.Play("axis Use X Axis 1", "wait 0.1", "show " + Hud + "SmartUse/Options", "axis Use X Axis 0", "wait 1.5");
                Assert.Contains("Options/Option(Clone): Gather Loot", gathered);
                Assert.Equal(3, Item(10000302).Count);
                Assert.Equal(2, Item(10000301).Count);
                Assert.Contains("Options/Option(Clone): Plant", host.Play("axis Use X Axis 1", "wait 0.1", "show " + Hud + "SmartUse/Options", "axis Use X Axis 0"));

                // An hour away in the menu grows the crop too.
                reloaded += host.Play("wait 0.5") + host.Play(plant) + host.ExitToMenu() + host.Play("wait 3600", "tap Canvas/MainMenu/Play", "wait 3");
                // The crop planted before leaving grows during the hour waited in the menu, and
                // gathering it takes wheat from 3 to 6.
                Assert.Contains("Options/Option(Clone): Gather Loot", host.Play("axis Use X Axis 1", "wait 0.1", "show " + Hud + "SmartUse/Options", "axis Use X Axis 0", "wait 1.5"));
                Assert.Equal(6, Item(10000302).Count);
                Assert.DoesNotContain("Exception", reloaded);
            }
        }

        [Fact]
        public void TheStatsTickEachSecondEatingFromTheHungerBarRestoresThemAndTheyAreSaved()
        {
            using (var host = InGame())
            {
                Give(14000300, "Fish", 2);
                var stats = PlayerStats.Instance;
                var hunger = stats.Hunger.CurrentValue;
                // Ten seconds drain 7.5 to 9.2 hunger, roughly 0.8 to 0.9 per second.
                host.Play("wait 10");
                Assert.InRange(hunger - stats.Hunger.CurrentValue, 7.5f, 9.2f);

                hunger = stats.Hunger.CurrentValue;
                // Tapping the hunger bar opens the inventory, where Use eats a fish. This
                // regenerates 150 hunger, which the bar shows as a rounded percent, and raises the
                // Eat event.
                var eaten = host.Play("tap " + Hud + "Stats/Hunger", "tap Canvas/GameUI/PlayerCanvas/InventoryMenu/Inventory/Use", CloseMenu, "show " + Hud + "Stats/Hunger");
                Assert.Contains("Eat Food : [FoodRegen 150;", eaten);
                Assert.Contains("Hunger/Text: " + Mathf.Round(stats.Hunger.Percents * 100), eaten);
                Assert.InRange(stats.Hunger.CurrentValue - hunger, 149f, 150f);
                Assert.Equal(1, Item(14000300).Count);
                Assert.True(Events.IsEventRecived("Eat"));

                // Energy grows by one for every whole five minutes the game was closed.
                stats.Energy.CurrentValue = 50f;
                // Saving and then moving the stored energy time 17 minutes back makes the load
                // count three whole five-minute spans, so 50 + 3 = 53.
                SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
                DataBasePrefs.WriteKey("PLAYER_EnergyTime", TimeManager.CurrentDateTime.AddMinutes(-17));
                SaveController.Instance.LoadAll();
                Assert.Equal(53f, stats.Energy.CurrentValue);
            }
        }

        [Fact]
        public void AttacksDrawStaminaThatRefillsAndSwimmingInTheSeaDrainsIt()
        {
            using (var host = InGame())
            {
                var fill = GameObject.Find(Hud + "Stamina").GetComponent<GALMEZA.Survival.UI.StaminaUIController>();
                // One axe swing draws 7% of the stamina bar, read from the UI's private fill
                // image, and shows the stamina panel. Three seconds refill it.
                EquipController.Instance.Equip(Give(13000300, "FlintAxe"));
                host.Play(Attack);
                Assert.Equal(0.93f, ((UnityEngine.UI.Image)Get(fill, "_fillImage")).fillAmount, 3);
                Assert.True(GameObject.Find(Hud + "Stamina/Panel"));
                host.Play("wait 3");
                Assert.Equal(1f, ((UnityEngine.UI.Image)Get(fill, "_fillImage")).fillAmount, 3);

                // Off the island's edge the player falls into the sea and swims.
                var ground = GameObject.Find("Ground").GetComponent<BoxCollider>().bounds;
                // The ground's right edge is its centre plus half its width. Starting one unit
                // inside it and walking right for two seconds takes the player off the edge.
                var edge = ground.center.x + ground.size.x / 2f;
                GameScene.Player.transform.position = new Vector3(edge - 1f, 1.1f, 0f);
                host.Play("axis Horizontal 0.5", "wait 2", "axis Horizontal 0", "wait 2");
                Assert.Equal(PersonInput.PersonMoveState.Swim, PersonInput.Instance.ForceState);
                // Swimming forces the Swim move state and spends stamina, so the bar sits between
                // 0.9 and 0.98.
                Assert.InRange(((UnityEngine.UI.Image)Get(fill, "_fillImage")).fillAmount, 0.9f, 0.98f);
            }
        }

        [Fact]
        public void TheDailyBonusAndThePremiumAccountAddExperienceAndAreListedAndSaved()
        {
            using (var host = InGame())
            {
                // A new game lists the daily bonus at +50% with its full pool of 100.
                Assert.Contains("Effects/Effect/Description: +50% 100/100", host.Play("show " + Hud + "Effects"));

                // A shop history row for offer 1001 counts as the premium purchase once saved and
                // loaded.
                DataBaseManager.GameDataBase.WriteSingle(new GALMEZA.Survival.Shop.ShopHistoryData { ShopId = 1001, TransactionsCount = 1 });
                SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
                SaveController.Instance.LoadAll();
                // 10 experience gains 5 from the daily pool and 5 from premium, for 20, and the
                // pool falls from 100 to 95.
                PlayerLevelManager.Instance.AddExperience(10f);
                Assert.Equal(20f, PlayerLevelManager.Instance.Experience);
                Assert.Contains("Effect/Text: PremiumAccount", host.Play("show " + Hud + "Effects"));

                SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
                // Both effect ids are saved, in this order, as one comma-joined key.
                Assert.Equal("DailyExperience,PremiumAccount", DataBasePrefs.GetKey<string>("EFFECTS_ID"));
                // The pool is kept under the handler id, which a new session's asset has too.
                Assert.Equal(95f, DataBasePrefs.GetKey<float>("DailyExperience"));

                // The pool left comes back the same day and is full again a day later.
                const string bonus = "tap " + Hud + "Effects/Effect", effects = "show " + Hud + "Effects";
                host.Restart();
                Assert.Contains("Effect/Description: +50% 95/100", host.Play(bonus, effects));
                // Rewriting the bonus time to one second ago makes the next restart treat the day
                // as over and refill the pool to 100.
                DataBasePrefs.WriteKey(DailyExperienceController.ExperienceBonusKey, TimeManager.CurrentDateTime.AddSeconds(-1).ToString());
                host.Restart();
                Assert.Contains("Effect/Description: +50% 100/100", host.Play(bonus, effects));
            }
        }

        [Fact]
        public void TheBucketFillsFromTheWaterAndTheBowPistolAndCrossbowSpendTheirSupplyOnTheTree()
        {
            using (var host = InGame())
            {
                // Using the bucket at the water leaves one of item 14000302 in the inventory.
                EquipController.Instance.Equip(Give(13000305, "WoodBucket"));
                host.WalkTo(20f);
                host.Play(Attack, "wait 1");
                Assert.Equal(1, Item(14000302).Count);

                // The crate's bow and arrows.
                var health = GameObject.Find("Tree").GetComponent<GALMEZA.Survival.Environment.EnvironmentObject>().DamageReciever.Health;
                host.WalkTo(-8f);
                host.Use();
                EquipController.Instance.Equip(Item(13000302));
                host.WalkTo(-12f);
                Assert.Contains("[ArrowScript] Launch FlintArrow", host.Play(Attack, "wait 1"));
                // One shot launches one arrow and leaves four in the equip storage.
                Assert.Equal(4, EquipController.Instance.equipStorage.FilteredRecord(x => x.Id == 16000100).Count);
                // 10 + 5 + 5 damage, halved: the arrow's penetration is half the tree's defence.
                Assert.Equal(50f, health.CurrentValue);

                // The pistol, given two bullets, takes the tree from 50 to 15, which is 35 damage.
                Give(16000302, "LeadBullet", 2);
                EquipController.Instance.Equip(Give(13000304, "FlintPistol"));
                host.Play(Attack, "wait 1");
                Assert.Equal(15f, health.CurrentValue);

                Give(16000301, "IronBolt", 2);
                // The crossbow fells the tree and uses one of its two bolts.
                EquipController.Instance.Equip(Give(13000303, "HeavyCrossbow"));
                host.Play(Attack, "wait 1");
                Assert.False(GameObject.Find("Tree"));
                Assert.Equal(1, EquipController.Instance.equipStorage.FilteredRecord(x => x.Id == 16000301).Count);
            }
        }

        [Fact]
        public void InteractablesOutOfReachAllLeaveTheTriggerInOneFrameAndATapAfterACancelledUseUsesTheBush()
        {
            using (var host = InGame())
            {
                var trigger = InteractionTrigger.Instance;
                // The bed and the bush are both out of reach of the spawn point. Spawning them
                // into the trigger and stepping one frame therefore leaves no closest
                // interactable.
                trigger.Spawn(GameObject.Find("Bed").GetComponent<InteractableBase>());
                trigger.Spawn(GameObject.Find("Bush").GetComponent<InteractableBase>());
                Engine.Step();
                Assert.Null(trigger.Closest);

                // Use with nothing in reach while a pickup runs stops the pickup.
                host.WalkTo(-8f);
                // At the crate, pressing and releasing use starts a pickup. The output length is
                // marked so only what follows is checked.
                host.Play("axis Use X Axis 1", "axis Use X Axis 0");
                var start = host.Output.Length;
                // Use(null) cancels the pickup: the log shows the interaction line, and the crate
                // keeps its loot and stays active.
                ScreenUseController.Instance.Use(null);
                var printed = host.Output.Substring(start) + host.Play("wait 1.5");
                Assert.Contains("Interaction All Item", printed);
                Assert.True(GameObject.Find("Crate").GetComponent<DropBase>().IsActive);

                // A screen tap after that cancel uses what it hits.
                host.WalkTo(-4f);
                // A tap at screen point 640,360 hits the bush and interacts with it, giving the
                // two drops.
                Assert.Contains("[ScreenUseContoller] Interact Bush", host.Play("button Screen Touch 640 360", "wait 3"));
                Assert.Equal(2, Item(14000301).Count);
            }
        }
    }
}
