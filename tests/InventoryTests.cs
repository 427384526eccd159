/*
 * Plays the game end to end through a test host to check inventory behaviour. Each test acts
 * through scripted commands (axis, wait, tap, drag, show), searches their printed output, and then
 * checks the item table in the game database directly. Most tests begin with Start, which loots
 * the supply crate so that slots 1-8 hold known items; the rest call InGame and hand out items
 * with Give. Records are told apart by id and handler: the asserts use handler 0 for the
 * inventory, 1 for worn or held items and 100 for the chest.
 */
using System.Linq;
using GALMEZA.Portable.Singletons;
using GALMEZA.SaveSystem.Database;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Packs;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.QuickSlots;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>
    /// Inventory and items. Behind the spawn lies a supply crate (z -3) whose loot fills slots 1-8: helmet, backpack,
    /// bow, 6 berries, 2 coconuts, 10 arrows, 2 starter packs, 2 crystals; a small chest stands left of it (x -3).
    /// </summary>
    public class InventoryTests
    {
        /// <summary>
        /// Path prefix of the inventory menu; the grid, quick slot, equip, chest, inbox and
        /// transfer panels are all found under it.
        /// </summary>
        private const string Menu = "Canvas/GameUI/PlayerCanvas/InventoryMenu/";
        private const string Grid = Menu + "Inventory/Grid";

        /// <summary>Starts a game, walks back to the supply crate, loots it, shows the item log and opens the inventory.</summary>
        private static TestHost Start(out string printed)
        {
            var host = InGame();
            // Holding the vertical axis at -0.5 for 0.7 s and then releasing it brings the player
            // to the crate behind the spawn. Use then loots it, and its output is appended to what
            // Play printed.
            printed = host.Play("axis Vertical -0.5", "wait 0.7", "axis Vertical 0", "wait 0.2") + host.Use();
            // The item log is shown before the inventory opens, so printed holds the log entries
            // the loot test looks for.
            printed += host.Play("show " + Hud + "ItemsLog", "tap " + Hud + "HudMenu/Inventory");
            return host;
        }

        private static ItemRecord Item(int id, int handler = 0)
        {
            // Null when no record matches. The handler defaults to 0, the inventory, so an item
            // moved to equipment or a chest needs its handler passed.
            return DataBaseManager.GameDataBase.Table<ItemRecord>().FirstOrDefault(x => x.Id == id && x.HandlerId == handler);
        }

        private static string Slot(int n)
        {
            // Grid slots are numbered from 1 in the path, while a record's SlotId counts from 0:
            // Slot(11) is SlotId 10, as the drag test shows.
            return Grid + "/Slot(Clone)#" + n;
        }

        [Fact]
        public void LootFillsTheInventoryAndTheItemLog()
        {
            using (var host = Start(out var printed))
            {
                Assert.Equal(new[] { 1, 1, 1, 6, 2, 10, 2, 2 }, Storage.inventoryStorage.AllRecords.OrderBy(x => x.SlotId).Select(x => x.Count));
                // The grid label reads used slots over the limit: the 8 looted records against 11
                // slots.
                Assert.Contains("[Show] " + Grid + "/Slot(Clone)/Text: 8/11", host.Play("show " + Grid));
                Assert.Contains("Log(Clone)/Text: Berries x6", printed);
                Assert.Contains("Log(Clone)/Text: FlintArrow x10", printed);
                // Closing the menu and waiting 2 seconds clears the log entries.
                Assert.DoesNotContain("Log(Clone)", host.Play(CloseMenu, "wait 2", "show " + Hud + "ItemsLog"));
            }
        }

        [Fact]
        public void StorageStacksSplitsMovesAndDiscards()
        {
            using (var host = InGame())
            {
                var storage = Storage.inventoryStorage;
                Give(14000100, "Berries", 40);
                Give(14000101, "Coconut", 5);
                // Berries stack to 30 per slot, so 40 become 30 in slot 0 and 10 in slot 1, and
                // the coconuts take slot 2.
                Assert.Equal(new[] { 30, 10, 5 }, storage.AllRecords.OrderBy(x => x.SlotId).Select(x => x.Count));

                var split = Storage.Split(Item(14000101), 2);
                // Splitting 2 coconuts off the 5 makes a new record in the first free slot, 3.
                Assert.Equal(3, split.SlotId);
                Storage.Move(split, storage, 2);
                // Moving the split onto slot 2, which holds the same item, merges it back, so the
                // counts are again 30, 10, 5.
                Assert.Equal(new[] { 30, 10, 5 }, storage.AllRecords.OrderBy(x => x.SlotId).Select(x => x.Count));
                Storage.Move(Item(14000101), storage, 0);
                // The coconuts take slot 0, and the 30 berries that held it move elsewhere rather
                // than merging.
                Assert.Equal(new[] { 14000101, 14000100, 14000100 }, storage.AllRecords.OrderBy(x => x.SlotId).Select(x => x.Id));

                ItemStorageManager.Discard(Item(14000100), 35);
                // Discarding 35 of the 40 berries leaves a single berries record of 5.
                Assert.Equal(5, storage.FilteredRecords(x => x.Id == 14000100).Single().Count);
                var rest = Storage.Add(Enumerable.Range(0, 10).Select(i => new ItemRecord(13000100, "MakeshiftSpear", 1)).ToList());
                // With 2 slots in use out of 11, only 9 of the 10 single spears fit, and Add
                // returns the one left over.
                Assert.Single(rest);
                Assert.Equal(11, storage.SlotsCount);
                // While every slot is taken, a new bow is refused. Yet 25 berries still fit onto
                // the stack of 5 (5 + 25 = 30), and the berries can't be split.
                Assert.False(Storage.CanAdd(new ItemRecord(13000101, "MakeshiftBow", 1), storage));
                Assert.True(Storage.CanAdd(new ItemRecord(14000100, "Berries", 25), storage));
                Assert.False(Storage.CanSplit(Item(14000100)));
            }
        }

        [Fact]
        public void TheInventoryScreenSelectsSplitsUsesAndDeletes()
        {
            using (var host = Start(out _))
            {
                // Slot 4 holds the 6 berries; tapping it opens an info panel that names the item
                // and its action.
                var info = host.Play("tap " + Slot(4), "show " + Grid + "/Info(Clone)");
                Assert.Contains("Info(Clone)/Text: Berries", info);
                Assert.Contains("Info(Clone)/Actions/Action/Text: Eat / Drink", info);

                host.Play("tap " + Menu + "Inventory/Split");
                // Split halves the selected stack: 6 become 3 and 3.
                Assert.Equal(new[] { 3, 3 }, Storage.inventoryStorage.FilteredRecords(x => x.Id == 14000100).Select(x => x.Count));
                Assert.Contains("Eat Food : [FoodRegen 10;", host.Play("tap " + Menu + "Inventory/Use"));
                // Use eats one berry and prints its food effect, leaving 5 across the two stacks.
                Assert.Equal(5, Storage.inventoryStorage.FilteredRecords(x => x.Id == 14000100).Sum(x => x.Count));
                host.Play("tap " + Slot(4), "tap " + Slot(4));
                // Two taps on slot 4 use one more berry: 5 becomes 4.
                Assert.Equal(4, Storage.inventoryStorage.FilteredRecords(x => x.Id == 14000100).Sum(x => x.Count));

                host.Play("tap " + Slot(5), "tap " + Menu + "Inventory/Delete", "wait 0.5");
                // Delete only asks for confirmation in a small dialog; the coconut record goes
                // once its Action is tapped.
                Assert.Contains("Message: Are you sure to destroy item?", host.Play("show Dialogs/Small"));
                host.Play("tap Dialogs/Small/Panel/Action");
                Assert.Null(Item(14000101));

                host.Play("drag " + Slot(6) + " " + Slot(11));
                // Dragging the arrows from slot 6 to the empty slot 11 gives them SlotId 10.
                Assert.Equal(10, Item(16000100).SlotId);
            }
        }

        [Fact]
        public void TheContextMenuRunsTheItemsAction()
        {
            using (var host = Start(out _))
            {
                // The bow from slot 3 goes to the menu's first quick slot. The menu is then
                // closed, so the HUD's quick slot is the one tapped next.
                host.Play("drag " + Slot(3) + " " + Menu + "QuickSlots/Slot#1", CloseMenu);
                var menu = Hud + "QuickSlots/Slot#1/ContextMenu/Root/Action(Clone)";
                Assert.Contains("Action(Clone)/Text: Equip Weapon", host.Play("tap " + Hud + "QuickSlots/Slot#1", "show " + menu));
                Assert.Contains("Use Weapon", host.Play("tap " + menu));
                // The context menu's action equips the bow at SlotId 0 under handler 1, and the 10
                // arrows are found under handler 1 too.
                Assert.Equal(0, Item(13000101, 1).SlotId);
                Assert.Equal(10, Item(16000100, 1).Count);

                var soft = Wallet.GetCurrency("SOFT");
                host.Play("tap " + Hud + "HudMenu/Inventory", "tap " + Slot(8), "tap " + Grid + "/Info(Clone)/Actions/Action");
                // Slot 8 holds the 2 crystals; their action adds 300 soft currency and spends one.
                Assert.Equal(soft + 300, Wallet.GetCurrency("SOFT"));
                Assert.Equal(1, Item(18000100).Count);
            }
        }

        [Fact]
        public void QuickSlotsFollowTheInventoryAndAreSaved()
        {
            using (var host = Start(out _))
            {
                host.Play("drag " + Slot(4) + " " + Menu + "QuickSlots/Slot#2", "drag " + Slot(5) + " " + Menu + "QuickSlots/Slot#3");
                // Berries and coconuts go to quick slots 2 and 3, whose labels show the stack
                // counts, 6 for the berries.
                Assert.Contains("QuickSlots/Slot/Text: 6", host.Play("show " + Menu + "QuickSlots"));
                host.Play("tap " + Menu + "QuickSlots/Slot#3");
                // Tapping quick slot 3 uses a coconut, so its count of 2 no longer shows.
                Assert.DoesNotContain("QuickSlots/Slot/Text: 2", host.Play("show " + Menu + "QuickSlots"));

                host.Play(CloseMenu);
                host.Restart();
                // After a restart the saved QuickSlots key still names the berries id, and the HUD
                // shows their count again.
                Assert.Contains("<int>14000100</int>", DataBasePrefs.GetKey<string>("QuickSlots"));
                Assert.Contains("QuickSlots/Slot/Text: 6", host.Play("show " + Hud + "QuickSlots"));
            }
        }

        [Fact]
        public void InboxMailMovesIntoTheInventory()
        {
            using (var host = Start(out _))
            {
                AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.Add(new ItemRecord(14000101, "Coconut", 3));
                // Mail added to the inbox shows as a badge count on its Open button.
                Assert.Contains("Open/Badge/Count: 1", host.Play("show " + Menu + "Inbox/Open"));
                Assert.Contains("Mail/Description: Coconut", host.Play("tap " + Menu + "Inbox/Open", "show " + Menu + "Inbox/List"));
                host.Play("tap " + Menu + "Inbox/List/Mail");
                // Taking the mail adds its 3 coconuts to the 2 looted ones (2 + 3 = 5) and empties
                // the inbox.
                Assert.Equal(5, Item(14000101).Count);
                Assert.Equal(0, AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.InboxStorage.SlotsCount);

                Storage.Add(Enumerable.Range(0, 3).Select(i => new ItemRecord(13000100, "MakeshiftSpear", 1)).ToList());
                AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.Add(new ItemRecord(13000100, "MakeshiftSpear", 1));
                // Three spears fill the last 3 of the 11 slots, so a spear in the mail can't be
                // taken and its button is not interactable.
                Assert.Contains("is not interactable", host.Play("tap " + Menu + "Inbox/Open", "tap " + Menu + "Inbox/List/Mail"));
            }
        }

        [Fact]
        public void OpeningAPackSendsTheWonItemToTheInbox()
        {
            using (var host = Start(out _))
            {
                const string pack = "Canvas/GameUI/PlayerCanvas/OpenPack/Panel/";
                // Slot 7 holds the 2 starter packs; using them opens the pack panel, which shows
                // their count.
                var reel = host.Play("tap " + Slot(7), "tap " + Menu + "Inventory/Use", "show " + pack.TrimEnd('/'));
                Assert.Contains("Panel/Name: Starter Pack", reel);
                Assert.Contains("Panel/Count: x2", reel);

                var opened = host.Play("tap " + pack + "Open", "wait 3", "show " + pack.TrimEnd('/'));
                // Opening one and waiting 3 seconds leaves x1. The single won item, berries or
                // coconuts, goes to the inbox and is named on the panel.
                Assert.Contains("Panel/Count: x1", opened);
                Assert.Contains("Panel/Take/Text: Take", opened);
                var won = AutoSingletonMonoBehaviour<InboxStorageManager>.Instance.InboxStorage.AllRecords.Single();
                Assert.Contains("Panel/Name: " + won.Name, opened);
                Assert.Contains(won.Id, new[] { 14000100, 14000101 });

                var panel = GameScene.PlayerCanvas.openPackPanel;
                panel.Initialize(new Pack { Id = 17000199, Name = "EmptyPack", JsonString = "{\"pairs\":[]}" });
                // A pack whose JSON lists no pairs fills the panel with no slots.
                Assert.Empty(panel._uiSlots);
            }
        }

        [Fact]
        public void AChestHoldsItemsUpToItsCapacity()
        {
            using (var host = Start(out _))
            {
                const string chest = Menu + "Chest/Grid/";
                // Holding the horizontal axis at -0.5 for 0.7 s reaches the small chest, and using
                // it opens a grid of 4 slots.
                host.Play(CloseMenu, "axis Horizontal -0.5", "wait 0.7", "axis Horizontal 0", "wait 0.2");
                host.Use(1f);
                Assert.Equal(4, host.Play("show " + Menu + "Chest").Split('\n').Count(x => x.Contains("Chest/Grid/Slot(Clone)/Text")));

                host.Play("drag " + Slot(4) + " " + chest + "Slot(Clone)#2", "drag " + Slot(6) + " " + chest + "Slot(Clone)#4");
                // Dropping onto chest slots #2 and #4 gives the items SlotIds 1 and 3 under the
                // chest's handler, 100.
                Assert.Equal(1, Item(14000100, 100).SlotId);
                Assert.Equal(3, Item(16000100, 100).SlotId);
                Assert.Contains("Chest/Grid/Slot(Clone)/Text: 10", host.Play("show " + Menu + "Chest"));

                host.Play("tap " + Menu + "Chest/TakeAll");
                // TakeAll moves every chest record back, so the 6 berries are in the inventory
                // again.
                Assert.Equal(0, DataBaseManager.GameDataBase.Table<ItemRecord>().Count(x => x.HandlerId == 100));
                Assert.Equal(6, Item(14000100).Count);

                // After a larger chest, the slot group holds only the small chest's slots.
                var small = GALMEZA.Survival.Chests.ChestController.Instance.ActiveChest;
                // Opening the UI at capacity 8 and then at 4 checks that buttons made for the
                // larger chest are not kept.
                small.capacity = 8;
                GALMEZA.Survival.Chests.ChestController.Instance.OpenUI(small);
                small.capacity = 4;
                GALMEZA.Survival.Chests.ChestController.Instance.OpenUI(small);
                // The slot group and its buttons are read through the private fields _buttonGroup
                // and _buttons.
                var group = Get(GameObject.Find(Menu + "Chest").GetComponent<GALMEZA.Survival.Chests.UI.ChestUIController>(), "_buttonGroup");
                Assert.Equal(4, ((System.Collections.IList)Get(group, "_buttons")).Count);
            }
        }

        [Fact]
        public void EquipmentIsWornWearsOutAndComesOff()
        {
            using (var host = Start(out _))
            {
                host.Play("drag " + Slot(1) + " " + Menu + "Equip/Head", "drag " + Slot(2) + " " + Menu + "Equip/Backpack");
                // Wearing the backpack puts the inventory limit at 15, against 11 once it comes
                // off; the helmet starts at durability 50.
                Assert.Equal(15, ItemStorageManager.INVENTORY_LIMIT);
                Assert.Equal(6, QuickSlotsManager.QS_LIMIT);
                Assert.Equal(50, Item(12000100, 1).Durability);

                var equipment = EquipController.Instance;
                // Both calls return 48 for (100, 10), and afterwards the helmet's durability is
                // 48.
                Assert.Equal(48f, equipment.ReduceDamage(100f, 10f));
                Assert.Equal(48f, equipment.ReduceArmourDurability(100f, 10f));
                Assert.Equal(48, Item(12000100, 1).Durability);
                // Only a hit that penetrates the armour wears it.
                var damage = PlayerStats.Instance.DamageReciever;
                // Worked through: (50, 0) leaves durability at 48, while (50, 10) takes it to 46.
                damage.GetDamage(50f, 0f);
                Assert.Equal(48, Item(12000100, 1).Durability);
                damage.GetDamage(50f, 10f);
                Assert.Equal(46, Item(12000100, 1).Durability);

                host.Play("drag " + Slot(3) + " " + Menu + "Equip/Weapon");
                // A bow in the weapon slot becomes the first child of the right hand's visual.
                Assert.Equal("Bow(Clone)", equipment.EquipVisualManager.RightHand.GetChild(0).name);

                host.Play("tap " + Menu + "Equip/Backpack");
                // Tapping the worn backpack takes it off: the limit falls back to 11, and the
                // backpack record is still in the table.
                Assert.Equal(11, ItemStorageManager.INVENTORY_LIMIT);
                Assert.NotNull(Item(12000101));

                // A character in the scene with preset equipment carries a spear visual and a
                // damage score of 15.
                var savage = Object.FindObjectOfType<PresetedEquipManager>();
                Assert.Equal("Spear(Clone)", savage._VisualController._weaponEquiped.name);
                Assert.Equal(15, savage._aiToSetup.Data.DamageScores);
            }
        }

        [Fact]
        public void ItemTransferPlantsSeedsFromTheInventory()
        {
            using (var host = InGame())
            {
                Give(10000301, "Seeds", 2);
                Give(14000100, "Berries", 2);
                // Walking to 8 reaches a transfer point whose panel asks for seeds.
                host.WalkTo(8f);
                const string transfer = Menu + "Transfer/";
                Assert.Contains("Transfer/Tip: Place Seeds here.", host.Use(1f) + host.Play("show " + transfer.TrimEnd('/')));
                // Move with nothing placed can't add anything and says so.
                Assert.Contains("Cant Add All Record.", host.Play("tap " + transfer + "Move"));

                host.Play("drag " + Slot(2) + " " + transfer + "Slot/Slot(Clone)");
                // Berries dropped on the transfer slot are refused and stay at 2.
                Assert.Equal(2, Item(14000100).Count);
                // Move refuses what a drop refuses: berries, and seeds once the plot grows.
                Assert.DoesNotContain("InitializeFarm", host.Play("tap " + Slot(2), "tap " + transfer + "Move"));
                Assert.Equal(2, Item(14000100).Count);
                // Seeds dropped there start the farm and spend one of the 2.
                Assert.Contains("InitializeFarm", host.Play("drag " + Slot(1) + " " + transfer + "Slot/Slot(Clone)"));
                Assert.Equal(1, Item(10000301).Count);
                Assert.DoesNotContain("InitializeFarm", host.Play("tap " + Slot(1), "tap " + transfer + "Move"));
                // The remaining seed stays at 1.
                Assert.Equal(1, Item(10000301).Count);
            }
        }
    }
}
