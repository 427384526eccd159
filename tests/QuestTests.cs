/*
 * Drives GameScene through TestHost and checks the quest window, the helper hints and the tips
 * panel by the text that host.Play prints for tapped and shown objects. Each test owns a host
 * inside a using block, so its game is torn down when the test ends. Most tests start through
 * InGame, while the hint test creates an empty save file first and calls StartGame itself. Steps
 * are passed as strings such as tap, show, wait and axis. Progress is read back from the printed
 * output and from Events, Storage, DataBasePrefs and PlayerPrefs.
 */
using System.IO;
using GALMEZA.SaveSystem.Database;
using UnityEngine;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>Quests, tutorial hints and tips in GameScene.</summary>
    public class QuestTests
    {
        /// <summary>
        /// These are hierarchy paths that the tap and show commands resolve. Printed lines begin at
        /// the shown object's own name, as in Info/Quest/Title.
        /// </summary>
        private const string Info = "QuestCanvas/Window/Info";
        private const string Craft = "Canvas/GameUI/PlayerCanvas/CraftingMenu";
        private const string Menu = "Canvas/GameUI/PlayerCanvas/InventoryMenu/";
        /// <summary>
        /// Joined onto Hud and ends with a slash, because button names are appended straight after
        /// it.
        /// </summary>
        private const string Build = Hud + "Controlls/BuildPanel/";

        /// <summary>
        /// The file of the first save slot. The hint test creates it empty so that StartGame finds
        /// a slot to continue.
        /// </summary>
        private static string SlotSave
        {
            get { return Path.Combine(Application.persistentDataPath, "1AndroidGameUltimate.db"); }
        }

        [Fact]
        public void QuestLogGivesTheFirstQuestThatOpeningTheInventoryCompletesAndItsRewardFollowsUp()
        {
            using (var host = InGame())
            {

                // Opening the quest log gives the first quest. Its single condition starts at 0/1,
                // and the reward stays locked until that condition is met.
                var given = host.Play("tap " + Hud + "Quests", "show " + Info);
                Assert.Contains("Info/Quest/Title: First steps", given);
                Assert.Contains("Conditions/Slot1/Count: 0/1", given);
                Assert.Contains("is not interactable", host.Play("tap " + Info + "/Quest/Reward"));

                // All steps of one Play call return their output together, so these asserts can
                // match lines from either show. Opening the inventory meets the condition, the
                // reward pays out, and the next quest takes its place in the window.
                var done = host.Play("tap " + Hud + "HudMenu/Inventory", "show " + Info, "tap " + Info + "/Quest/Reward", "show " + Info);
                Assert.Contains("Conditions/Slot1/Count: 1/1", done);
                Assert.Contains("[Wallet] +10 GOLD", done);
                Assert.Contains("Info/Quest/Title: Gatherer", done);

                // The Completed tab lists finished quests as QuestView clones.
                Assert.Contains("QuestView(Clone)/Text: First steps", host.Play("tap QuestCanvas/Window/Completed", "show QuestCanvas/Window/List"));

                host.Play("tap QuestCanvas/Window/Close", CloseMenu);
                // Using what lies at -4 brings Gatherer's count to 2/2.
                host.WalkTo(-4f);
                // The quest log's trigger does not give the finished quest again.
                var gathered = host.Use() + host.Play("tap " + Hud + "Quests", "tap QuestCanvas/Window/Active", "show QuestCanvas/Window");
                Assert.Contains("Conditions/Slot1/Count: 2/2", gathered);
                // The window must no longer list First steps, which proves the trigger did not
                // hand it out a second time.
                Assert.DoesNotContain("Text: First steps", gathered);
            }
        }

        [Fact]
        public void TheCratesAxeGivesTheLumberjackQuestThatChoppingTheTreeCompletes()
        {
            using (var host = InGame())
            {
                // Using at -8 opens the crate. Using its item from the inventory is what gives
                // Lumberjack.
                host.WalkTo(-8f);
                host.Use();
                host.Play("tap " + Hud + "HudMenu/Inventory", "tap " + Menu + "Inventory/Grid/Slot(Clone)#1", "tap " + Menu + "Inventory/Use", CloseMenu);
                host.WalkTo(-12f);
                // Each wait gives the Attack before it time to land. After these two hits the chop
                // condition reads 4/5.
                host.Play(Attack, "wait 1", Attack, "wait 1");

                var chopped = host.Play("tap " + Hud + "Quests", "show " + Info, "tap QuestCanvas/Window/Close");
                Assert.Contains("Info/Quest/Title: Lumberjack", chopped);
                Assert.Contains("Conditions/Slot1/Count: 1/1", chopped);
                Assert.Contains("Conditions/Slot2/Count: 4/5", chopped);

                // One more hit reaches 5/5, which unlocks the reward of 25 gold.
                var done = host.Play(Attack, "wait 1", "tap " + Hud + "Quests", "show " + Info, "tap " + Info + "/Quest/Reward");
                Assert.Contains("Conditions/Slot2/Count: 5/5", done);
                Assert.Contains("[Wallet] +25 GOLD", done);
            }
        }

        [Fact]
        public void SleepingMakesThePlayerHungryWhichGivesTheQuestThatEatingCompletes()
        {
            using (var host = InGame())
            {
                // An axis value stays set until it is put back to 0, so each move lasts as long as
                // the wait that follows it.
                host.Play("axis Vertical -0.5", "wait 0.7", "axis Vertical 0", "wait 0.2");
                host.Use();
                host.Play("axis Vertical 0.5", "wait 0.7", "axis Vertical 0");
                host.WalkTo(4f);
                host.Use(3f);
                Assert.Contains("Info/Quest/Title: Hungry", host.Play("tap " + Hud + "Quests", "show " + Info, "tap QuestCanvas/Window/Close"));

                // Using the item under Slot(Clone)#4 meets Hungry's single condition.
                host.Play("tap " + Hud + "HudMenu/Inventory", "tap " + Menu + "Inventory/Grid/Slot(Clone)#4", "tap " + Menu + "Inventory/Use", CloseMenu);
                Assert.Contains("Conditions/Slot1/Count: 1/1", host.Play("tap " + Hud + "Quests", "show " + Info, "tap " + Info + "/Quest/Reward"));
                // FilteredRecord reads the stored inventory records directly rather than the menu.
                Assert.Equal(1, Storage.inventoryStorage.FilteredRecord(x => x.Id == 14000501).Count);
            }
        }

        [Fact]
        public void OpeningTheCraftMenuGivesTheQuestThatTakingTheCraftedItemsCompletes()
        {
            using (var host = InGame())
            {
                host.WalkTo(-16f);
                host.Use();
                // Opening the craft menu gives Ropemaker. The first recipe is then started.
                host.Play("tap " + Hud + "HudMenu/Craft", "tap " + Craft + "/Recepies/Recipe", "tap " + Craft + "/Panel/Check/Craft");
                // The ten SOFT added here go to Accelerate, which finishes the craft so that Take
                // can collect it.
                Wallet.AddCurrency("SOFT", 10);
                host.Play("tap " + Craft + "/Panel/Progress/Accelerate", "tap " + Craft + "/Panel/Take/Take", CloseMenu);

                var done = host.Play("tap " + Hud + "Quests", "show " + Info, "tap " + Info + "/Quest/Reward");
                Assert.Contains("Info/Quest/Title: Ropemaker", done);
                // Taking the crafted items fills the 2/2 condition.
                Assert.Contains("Conditions/Slot1/Count: 2/2", done);
                Assert.Contains("[Wallet] +30 GOLD", done);
            }
        }

        [Fact]
        public void QuestsAndReceivedEventsAreSavedWithTheSlotAndComeBackWhenTheGameContinues()
        {
            using (var host = InGame())
            {
                // ExitToMenu leaves the game with the quest log already opened, so the saved slot
                // holds both the event and the quest.
                host.Play("tap " + Hud + "Quests", "tap QuestCanvas/Window/Close");
                host.ExitToMenu();

                // Received events are saved under EAGGR as JSON with the event name as key and an
                // empty value. Quest states are saved under QUEST_OBSERVER, keyed by quest id.
                Assert.Contains("\"OpenMenuQuests\":\"\"", DataBasePrefs.GetKey<string>("EAGGR"));
                Assert.Contains("\"QuestStates\":{\"501\":1}", DataBasePrefs.GetKey<string>("QUEST_OBSERVER"));

                // Play continues the saved slot, and the wait lets GameScene finish loading before
                // the events are read.
                host.Play("tap Canvas/MainMenu/Play", "wait 3");
                Assert.True(Events.IsEventRecived("OpenMenuQuests"));
                Assert.Contains("Info/Quest/Title: First steps", host.Play("tap " + Hud + "Quests", "show " + Info));
            }
        }

        [Fact]
        public void EquippingBuildingAndUsingAWorkbenchAreReportedToTheQuests()
        {
            using (var host = InGame())
            {
                Give(12000100, "LeatherHelmet");
                // Give puts the item into the inventory. Dragging its slot onto Equip/Head equips
                // it, and this is reported as EquipItem followed by the item id.
                host.Play("tap " + Hud + "HudMenu/Inventory", "drag " + Menu + "Inventory/Grid/Slot(Clone) " + Menu + "Equip/Head", CloseMenu);
                Assert.True(Events.IsEventRecived("EquipItem12000100"));

                host.WalkTo(-16f);
                host.Use();
                host.WalkTo(-18f);
                // The build menu's second recipe is placed with Accept, and Cancel then leaves
                // build mode. The placement is reported as PlaceItem, with the placed item's id as
                // its value.
                host.Play("axis Screen Touch Y -1", "wait 5", "axis Screen Touch Y 0",
                    "tap " + Hud + "HudMenu/Build", "tap " + Hud + "BuildMenu/Recepies/Recipe#2", "wait 0.5", "tap " + Build + "Accept", "wait 0.5", "tap " + Build + "Cancel");
                Assert.Equal("15000211", Events.GetEventValue("PlaceItem"));

                host.WalkTo(-20f);
                // Using the workbench at -20 is reported under the AddWorkbench1|1 event name.
                host.Use();
                Assert.True(Events.IsEventRecived("AddWorkbench1|1"));
            }
        }

        [Fact]
        public void TipsShowInTheirLanguageUntilTheyRunOut()
        {
            using (var host = InGame())
            {

                // The new-quest tip is still shown 2.9 seconds after the tap and is gone 0.2
                // seconds later, so it lasts about three seconds.
                Assert.Contains("Tips/Panel/Text: New quest!", host.Play("tap " + Hud + "Quests", "wait 2.9", "show Canvas/Tips"));
                Assert.Contains("no active object", host.Play("wait 0.2", "show Canvas/Tips/Panel"));
            }
        }

        [Fact]
        public void ANewGameTeachesWalkingLookingAndUsingAfterItsOpeningAndTheOpenedHudMenuPointsToTheInventory()
        {
            using (var host = InGame())
            {
                // After the cutscene is skipped, the walking hint appears within a second. It is
                // still up eight seconds later because it waits for the player to walk.
                Assert.Contains("BottomLeft/Message: Drag the left stick to walk.", host.Play("tap CutsceneCanvas/Skip", "wait 1", "show HelperCanvas"));
                Assert.Contains("BottomLeft/Message", host.Play("wait 8", "show HelperCanvas"));

                // A tenth of a second of walking ends the walking hint, and the look hint shows
                // nine seconds later.
                var look = host.Play("axis Horizontal 0.5", "wait 0.1", "axis Horizontal 0", "wait 9", "show HelperCanvas");
                Assert.Contains("TopCenter/Message: Swipe the right side of the screen to look around.", look);
                // Swiping for 2.2 seconds ends the look hint. The following Use then clears the
                // use hint.
                var use = host.Play("axis Screen Touch X 5", "wait 2.2", "axis Screen Touch X 0", "wait 2", "show HelperCanvas");
                Assert.Contains("TopCenter/Message: Tap Use to pick up what lies in front of you.", use);
                Assert.Contains("no active object", host.Use() + host.Play("show HelperCanvas/Panel/TopCenter"));

                // After the HUD menu is closed and Menu is tapped, the inventory hint shows two
                // seconds later.
                var menu = host.Play("tap " + Hud + "HudMenu/Close", "tap " + Hud + "Menu", "wait 2", "show HelperCanvas");
                Assert.Contains("TopCenter/Message: Open the menu to see your inventory.", menu);
            }
        }

        [Fact]
        public void HintsOfAContinuedGameFollowItsEventsUntilThePlayerTurnsThemOffAndAreSaved()
        {
            using (var host = new TestHost())
            {
                // File.Create returns an open stream, which Dispose closes before the game reads
                // the file.
                File.Create(SlotSave).Dispose();
                host.StartGame();

                var first = host.Play("tap " + Hud + "HudMenu/Inventory", "wait 2", "show HelperCanvas");
                Assert.Contains("TopCenter/Message: Open the craft tab to make tools.", first);
                // Closing the first hint and opening the craft tab moves the helper on to its
                // recipe step.
                var craft = host.Play("tap HelperCanvas/Panel/TopCenter/Close", "tap Canvas/GameUI/PlayerCanvas/Tabs/Craft", "wait 2", "show HelperCanvas");
                Assert.Contains("TopLeft/Message: Choose a recipe.", craft);

                // Turning hints off under Optional/Hints sets helper_state to 0, so no hint shows
                // when the shop is opened next.
                host.Play("tap HelperCanvas/Panel/TopLeft/Optional/Hints", "tap HelperCanvas/Panel/TopLeft/Close");
                Assert.Equal(0, PlayerPrefs.GetInt("helper_state"));
                Assert.Contains("no active object", host.Play(CloseMenu, "tap " + Hud + "HudMenu/Shop", "wait 2", "show HelperCanvas/Panel/TopCenter"));

                // The 61-second wait lets the helper store its progress, which keeps the step it
                // reached.
                host.Play("wait 61");
                Assert.Contains("<HelperMessageType>CraftSelectItem</HelperMessageType>", DataBasePrefs.GetKey<string>("helperLocalProgress"));
            }
        }
    }
}
