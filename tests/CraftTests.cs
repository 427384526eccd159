/*
 * End-to-end tests of crafting, building, upgrading and chests, driven through TestHost. A test
 * starts a game, walks the player along x, uses what is there and plays command strings: taps on
 * UI paths, held axes, waits and show dumps. The asserts search the UI text those commands print.
 * Inventory amounts are read from Storage through Count, and placed pieces from the one build grid
 * through Pieces. Most tests begin with Start, so the 12 branches, 6 flints and 6 fibers it
 * gathers are behind the numbers asserted, while restarts and a second host on the same root check
 * that crafts, buildings and chest contents come back.
 */
using System.Linq;
using GALMEZA.Patterns;
using GALMEZA.Survival.Build;
using GALMEZA.Survival.Chests;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.DataBase;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.UI;
using UnityEngine;
using Xunit;
using static Game.Tests.TestHost;

namespace Game.Tests
{
    /// <summary>Crafting by hand and at the workbench (x -20), building and upgrading, with the driftwood's resources (x -16).</summary>
    public class CraftTests
    {
        private const string Menu = "Canvas/GameUI/PlayerCanvas/CraftingMenu";
        private const string Panel = Menu + "/Panel";
        private const string Build = "Canvas/GameUI/Hud/Controlls/BuildPanel/";
        private const string BuildMenu = "Canvas/GameUI/Hud/BuildMenu/";
        /// <summary>
        /// Item ids for Count and Give: the three resources the driftwood gives, the cordage made
        /// from fiber, and the wall that the second hand recipe makes.
        /// </summary>
        private const int Branch = 10000200, Flint = 10000201, Fiber = 10000202, Cordage = 10000203, Wall = 15000211;

        /// <summary>A new game, and the driftwood gathered: 12 branches, 6 flints, 6 fibers.</summary>
        private static TestHost Start()
        {
            var host = InGame();
            // The wallet caches the balances of the slot's id, which the tests before used too.
            Wallet.Load();
            host.WalkTo(-16f);
            host.Use();
            return host;
        }

        /// <summary>Opens the build menu, first looking down at the ground 3 ahead.</summary>
        private static void OpenBuildMenu(TestHost host, bool lookDown = true)
        {
            // The Touch Y axis is held at -1 for five seconds and then set back to 0, so the view
            // has stopped turning when Build is tapped; with lookDown false, an empty command
            // takes the first step's place.
            host.Play(lookDown ? "axis Screen Touch Y -1" : "", "wait 5", "axis Screen Touch Y 0", "tap Canvas/GameUI/Hud/HudMenu/Build");
        }

        private static BuildObject[] Pieces()
        {
            // Single() throws unless the manager holds exactly one grid.
            var matrix = SingletonMono<MatrixManager>.Instance.MatrixList.Single();
            // Elements is nested three deep and null marks an empty cell; Distinct keeps a piece
            // once even when several cells refer to it, so Length and Single count pieces.
            return matrix.Elements.SelectMany(x => x).SelectMany(x => x).Where(x => x != null).Distinct().ToArray();
        }

        private static int Count(int id)
        {
            // Sums every record with the id, so an item split over several stacks is counted
            // whole; an id with no record gives 0.
            return Storage.inventoryStorage.AllRecords.Where(x => x.Id == id).Sum(x => x.Count);
        }

        [Fact]
        public void CraftingByHandTakesTheResourcesAndGivesTheItemsWhenTaken()
        {
            using (var host = Start())
            {
                host.Play("tap Canvas/GameUI/Hud/HudMenu/Craft", "tap " + Menu + "/Recepies/Recipe");
                // 6/3 means the first hand recipe needs 3 fibers and 6 are held.
                Assert.Contains("Check/Resources/Slot(Clone)/Text: 6/3", host.Play("show " + Panel));

                // The fibers are taken as soon as the craft starts, going from 6 to 3.
                var printed = host.Play("tap " + Panel + "/Check/Craft", "wait 1", "show " + Panel);
                Assert.Contains("Panel/Progress/Time: ", printed);
                Assert.Equal(3, Count(Fiber));
                // Reopened during the craft, the menu shows it running.
                Assert.Contains("Progress/Accelerate/Text: Accelerate", host.Play(CloseMenu, "tap Canvas/GameUI/Hud/HudMenu/Craft", "show " + Panel));

                // The craft runs on the clock: five seconds on, it is done by itself.
                var craft = SingletonMono<CraftManager>.Instance.ActiveCraftingData;
                // Both ends move together, so the length is kept. One cordage takes 5 seconds (two
                // show Time: 10 at the workbench), and over a second has already passed, so the
                // end now lies in the past and the short wait lets the game see it.
                craft.StartTime = craft.StartTime.AddSeconds(-5);
                craft.EndTime = craft.EndTime.AddSeconds(-5);
                Assert.Contains("Panel/Take/Take/Text: Take", host.Play("wait 0.1", "show " + Panel));
                printed = host.Play("tap " + Panel + "/Take/Take", "show " + Panel);

                // One craft gives two cordage, and the 3 fibers left cover the 3 the recipe needs.
                Assert.Equal(2, Count(Cordage));
                Assert.Contains("Check/Resources/Slot(Clone)/Text: 3/3", printed);
                Assert.Equal("2", Events.GetEventValue("CompleteCraft" + Cordage));

                // A craft sped up keeps its new end in the next run.
                Wallet.AddCurrency("SOFT", 20);
                host.Play("tap " + Panel + "/Check/Craft", "tap " + Panel + "/Progress/Accelerate", CloseMenu);
                host.ExitToMenu();
                // A second host on the first host's root starts the game again; the craft it loads
                // must still end under a second after its start, as the speed-up left it.
                using (var again = new TestHost(root: host.Root))
                {
                    again.StartToMenu();
                    again.StartGame();
                    again.Play("tap Canvas/GameUI/Hud/HudMenu/Craft");
                    craft = SingletonMono<CraftManager>.Instance.ActiveCraftingData;
                    Assert.True((craft.EndTime - craft.StartTime).TotalSeconds < 1);
                }
            }
        }

        [Fact]
        public void TheWorkbenchListsItsRecipesAndChecksLevelAndResourcesAndTheMultiplierScalesTheCost()
        {
            using (var host = Start())
            {
                host.WalkTo(-20f);
                var printed = host.Use() + host.Play("show " + Menu);
                Assert.Contains("Recepies/Recipe/Text: BarkVest", printed);
                Assert.Contains("Recepies/Recipe/Text: FlintSpear", printed);
                Assert.Contains("Recepies/Recipe/Text: HeavyCrossbow", printed);
                Assert.Contains("Recepies/Recipe/Text: FlintPistol", printed);
                // 0/2 means the first workbench recipe needs 2 cordage and none are held yet.
                Assert.Contains("Check/Resources/Slot(Clone)/Text: 0/2", printed);
                Assert.Contains("NotEnough/Text: Not enought resources.", printed);
                // Recipe#2 picks the second recipe, which is locked behind level 5.
                Assert.Contains("NotEnough/Text: Level 5", host.Play("tap " + Menu + "/Recepies/Recipe#2", "show " + Panel));

                // The missing cordage leads to its recipe, which needs no workbench; two at once cost twice.
                printed = host.Play("tap " + Menu + "/Recepies/Recipe", "tap " + Panel + "/Check/Resources/Slot(Clone)", "tap " + Panel + "/Check/More",
                    "show " + Panel);
                Assert.Contains("Panel/Name: Cordage", printed);
                // 6/6 means two cordage crafts need 6 fibers, and all 6 are held.
                Assert.Contains("Check/Resources/Slot(Clone)/Text: 6/6", printed);
                Assert.Contains("Check/Time: 10", printed);
                host.Play("tap " + Panel + "/Check/Craft");
                // Starting takes all 6 fibers; cancelling gives all 6 back and shows the recipe
                // again.
                Assert.Equal(0, Count(Fiber));
                Assert.Contains("Check/Resources/Slot(Clone)/Text: 6/6", host.Play("tap " + Panel + "/Progress/Cancel", "show " + Panel));
                Assert.Equal(6, Count(Fiber));

                // Speeding up without soft coins opens the soft shop.
                host.Play("tap " + Panel + "/Check/Craft", "tap " + Panel + "/Progress/Accelerate");
                Assert.True(GameUIManager.Instance.GetController<ShopCanvasUIController>().gameObject.activeSelf);
            }
        }

        [Fact]
        public void BuildingPlacesPiecesAloneOrJoinedInAGridAndTheNextStartRebuildsThem()
        {
            using (var host = Start())
            {
                host.WalkTo(-18f);
                OpenBuildMenu(host);
                // Choosing the wall recipe takes its 2 branches for the preview, from 12 down to
                // 10; Accept and Cancel cost nothing more.
                host.Play("tap " + BuildMenu + "Recepies/Recipe#2", "wait 0.5");
                Assert.Equal(10, Count(Branch));
                host.Play("tap " + Build + "Accept", "wait 0.5", "tap " + Build + "Cancel");
                Assert.Equal(10, Count(Branch));

                // The 4 more branches make 14, and the three foundations below leave 2.
                Give(Branch, "Branch", 4);
                host.WalkTo(-26f);
                OpenBuildMenu(host, false);
                // Each Accept places a foundation and placing goes on; the Rotate between the
                // first and second shows that a foundation's turn is ignored.
                host.Play("tap " + BuildMenu + "Recepies/Recipe", "wait 0.5", "tap " + Build + "Accept", "wait 0.5", "tap " + Build + "Rotate", "wait 0.5",
                    "tap " + Build + "Accept", "wait 0.5", "tap " + Build + "Accept");
                Assert.Equal(2, Count(Branch));
                // A foundation does not turn: three take three cells.
                Assert.Equal(3, Pieces().Select(x => x.transform.position).Distinct().Count());
                Assert.All(Pieces(), x => Assert.Equal(0f, Mathf.Round(x.transform.eulerAngles.y)));

                // Restart reloads the saved world; the grid must come back with the three
                // foundations, whose names are compared without the clone suffix.
                host.Restart();
                Assert.Equal(new[] { "WoodenFoundation", "WoodenFoundation", "WoodenFoundation" }, Pieces().Select(x => x.name.Split('(')[0]));
                // Pieces holds only the three foundations, so the lone wall is looked up among all
                // BuildObjects; its place at x -18 must survive the restart.
                var wall = UnityEngine.Object.FindObjectsOfType<BuildObject>().Single(x => x.BuildType == BuildType.Wall);
                Assert.Equal("(-18.0, 0.0, 3.1)", wall.transform.position.ToString());
            }
        }

        [Fact]
        public void ConstructionsFromTheInventoryAreBuiltUntilUsedUp()
        {
            using (var host = Start())
            {
                Wallet.AddCurrency("SOFT", 20);
                // The second hand recipe is crafted, sped up with coins and taken at once.
                host.Play("tap Canvas/GameUI/Hud/HudMenu/Craft", "tap " + Menu + "/Recepies/Recipe#2", "tap " + Panel + "/Check/Craft",
                    "tap " + Panel + "/Progress/Accelerate", "tap " + Panel + "/Take/Take", "tap " + Menu + "/Close");
                Assert.Equal(2, Count(Wall));
                // The speed-up costs at least 1 and at most 10 of the 20 coins.
                Assert.InRange(Wallet.GetCurrency("SOFT"), 10, 19);

                host.WalkTo(-18f);
                OpenBuildMenu(host);
                // A recipe's preview gives its materials back when an item of the inventory is built instead.
                var branches = Count(Branch);
                host.Play("tap " + BuildMenu + "Recepies/Recipe#2", "wait 0.5", "tap Canvas/GameUI/Hud/HudMenu/Build");
                Assert.Equal(branches - 2, Count(Branch));
                host.Play("tap " + BuildMenu + "Furniture", "tap " + BuildMenu + "Recepies/Recipe", "wait 0.5", "tap " + Build + "Accept");
                Assert.Equal(branches, Count(Branch));
                host.WalkTo(-24f);
                // Placing goes on from the inventory, so the second wall is set down at x -24 with
                // no new recipe tap.
                host.Play("wait 0.5", "tap " + Build + "Accept");

                Assert.Equal(0, Count(Wall));
                Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BuildObject>().Count(x => x.BuildType == BuildType.Wall));
                // Once both walls are used up, placing ends by itself.
                Assert.Null(SingletonMono<BuildController>.Instance.PlacingData);
            }
        }

        [Fact]
        public void UpgradingABuildingAsksThenPaysAndPutsTheNewOneInItsPlace()
        {
            using (var host = Start())
            {
                host.WalkTo(-18f);
                OpenBuildMenu(host);
                host.Play("tap " + BuildMenu + "Recepies/Recipe", "wait 0.5", "tap " + Build + "Accept", "wait 0.5", "tap " + Build + "Cancel");
                var near = Pieces().Single();

                // Away from it and back: the player steps onto the foundation to use it.
                host.Play("axis Vertical -0.5", "wait 2", "axis Vertical 0", "axis Vertical 0.5", "wait 3", "axis Vertical 0", "wait 0.5");
                // 6/3 means the upgrade needs 3 flints and the driftwood gave 6.
                Assert.Contains("Resources/Resource/Text: 6/3", host.Use() + host.Play("show Canvas/BuildingUpgrade"));
                host.Play("tap Canvas/BuildingUpgrade/Panel/Close");
                Assert.Equal(6, Count(Flint));
                host.Use();
                host.Play("tap Canvas/BuildingUpgrade/Panel/Upgrade");

                Assert.Equal(3, Count(Flint));
                // The old foundation stays as an inactive object, and the stone one is placed at
                // its exact position.
                Assert.False(near.gameObject.activeSelf);
                var stone = Pieces().Single(x => x.name.StartsWith("StoneFoundation"));
                Assert.Equal(near.transform.position, stone.transform.position);
            }
        }

        [Fact]
        public void BreakingAFoundationWithTheAxeBringsDownTheWallOnIt()
        {
            using (var host = Start())
            {
                host.WalkTo(-18f);
                OpenBuildMenu(host);
                host.Play("tap " + BuildMenu + "Recepies/Recipe", "wait 0.5", "tap " + Build + "Accept", "wait 0.5", "tap " + Build + "Cancel",
                    "tap Canvas/GameUI/Hud/HudMenu/Build", "tap " + BuildMenu + "Recepies/Recipe#2", "wait 0.5", "tap " + Build + "Accept", "wait 0.5",
                    "tap " + Build + "Cancel");
                // The wall is kept now because it leaves the grid when the foundation breaks.
                var wall = Pieces().Single(x => x.BuildType == BuildType.Wall);
                EquipController.Instance.Equip(Give(13000300, "FlintAxe"));

                // The foundation has 40 health; the axe takes 20 a hit.
                host.Play(Attack, "wait 1");
                // After one 20-point hit the foundation stands at 20, and both pieces remain.
                Assert.Equal(2, Pieces().Length);
                // The second hit brings the foundation down, and the output must report the wall
                // being moved.
                Assert.Contains("Move Wall To Free Position", host.Play(Attack, "wait 1"));
                Assert.Empty(Pieces());
                // The wall ends at a height of -3.5, compared to three decimal places.
                Assert.Equal(-3.5f, wall.transform.position.y, 3);
            }
        }

        [Fact]
        public void AChestBuiltFromTheInventoryOpensAndKeepsItsItems()
        {
            using (var host = InGame())
            {
                Give(15000100, "SmallChest");
                Give(14000100, "Berries", 6);
                const string grid = "Canvas/GameUI/PlayerCanvas/InventoryMenu/Inventory/Grid/", chest = "Canvas/GameUI/PlayerCanvas/InventoryMenu/Chest";
                // After looking down, the first inventory slot's info action builds the chest; the
                // player then walks forward for 0.6 seconds to stand by it.
                host.Play("axis Screen Touch Y -1", "wait 5", "axis Screen Touch Y 0", "tap Canvas/GameUI/Hud/HudMenu/Inventory", "tap " + grid + "Slot(Clone)",
                    "tap " + grid + "Info(Clone)/Actions/Action", "wait 0.5", "tap " + Build + "Accept", "wait 0.5",
                    "axis Vertical 0.5", "wait 0.6", "axis Vertical 0", "wait 0.2");
                Assert.Equal(0, Count(15000100));

                Assert.Equal(4, (host.Use() + host.Play("show " + chest)).Split('\n').Count(x => x.Contains("Chest/Grid/Slot(Clone)/Text")));
                // The second inventory slot, holding the 6 berries, is dragged into the chest's
                // second slot.
                host.Play("drag " + grid + "Slot(Clone)#2 " + chest + "/Grid/Slot(Clone)#2");
                // The chest's saved handler id ties item records to it, and the berries' record
                // must carry that id with all 6.
                var handler = UnityEngine.Object.FindObjectsOfType<ChestBase>().Single(x => x.name == "SmallChest(Clone)").InstanceSave.HandlerId;
                Assert.Equal(6, DataBaseManager.GameDataBase.Table<ItemRecord>().Single(x => x.HandlerId == handler).Count);

                // The menu is closed before Restart, and the reloaded chest must list the 6
                // berries again.
                host.Play(CloseMenu);
                host.Restart();
                Assert.Contains("Chest/Grid/Slot(Clone)/Text: 6", host.Use() + host.Play("show " + chest));
            }
        }
    }
}
