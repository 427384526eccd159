/*
 * Builds the inventory side of the game scene in one pass. It first makes the slot prefabs as
 * assets, then the storage managers, the HUD menu and item log, the player tabs and the inventory
 * menu with its panels, and last the world objects. The prefabs made at the top are shared: the
 * plain slot feeds the inventory grid, chest, transfer panel, pack reel and both quick-slot bars,
 * and the action slot feeds both the info slot and the context menu. Each controller gets its
 * parts through Make.Set or a direct field write right after each part is made. The inventory menu
 * is hidden only once everything under it is attached.
 */
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.AI;
using GALMEZA.Survival.Chests;
using GALMEZA.Survival.Chests.UI;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Enums;
using GALMEZA.Survival.Farm.UI;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Inventory;
using GALMEZA.Survival.Packs;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Person.Equip.UI;
using GALMEZA.Survival.QuickSlots;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.UI;
using static GALMEZA.Survival.Person.Equip.UI.EquipSystemUIController;

namespace Host
{
    /// <summary>
    /// GameScene's inventory: the storages, the HUD menu, quick slots and item log, the inventory screen with its
    /// equipment, chest, item transfer and inbox panels, the pack reel, the context menu, the loot sack prefab, and in
    /// the world a supply crate, a chest and savages that arm themselves.
    /// </summary>
    public static partial class GameScene
    {
        static partial void BuildInventory()
        {
            // Sack is passed as a factory for the Items/Sack path; the method does not run on this
            // line.
            Resources.RegisterPrefab("Items/Sack", Sack);
            // Member names passed to Make.Set in this file are plain strings, so the compiler does
            // not check them against the components.
            var slot = Engine.CreateAsset(() => Slot("Slot", null)).GetComponent<SimpleUISlot>();
            var action = Engine.CreateAsset(() => Slot("Action", null)).GetComponent<SimpleUISlot>();
            // Info is built after Action because it takes the action slot as the template for its
            // Actions spawner, and it is the only one of these four with a description text.
            var info = Engine.CreateAsset(() => Slot("Info", null, action, true)).gameObject;
            var empty = Engine.CreateAsset(() => Slot("Empty", null)).gameObject;

            // The two storage managers are only created here; nothing below keeps a reference to
            // them.
            Manager<ItemStorageManager>();
            Manager<InboxStorageManager>();
            // The context menu uses the same action slot as its button template as the info slot's
            // action list does.
            ContextMenu(action);

            // The HUD: the menu buttons, the quick slots in use and the item log.
            var hudMenu = Controller<HudMenuUIContoller>(Hud, "HudMenu");
            // Inventory, Craft and Shop get a count badge through Indicator; Build is a plain
            // button.
            hudMenu.Inventory = Indicator(Make.Button("Inventory", hudMenu.transform, hudMenu.OpenInventoryMenu));
            hudMenu.Craft = Indicator(Make.Button("Craft", hudMenu.transform, hudMenu.OpenCraftMenu));
            hudMenu.Shop = Indicator(Make.Button("Shop", hudMenu.transform, hudMenu.OpenShopMenu));
            Make.Button("Build", hudMenu.transform, hudMenu.OpenBuildMenu);
            var log = Manager<ItemsLogManager>();
            // Log entries are built from their own Log slot asset, not the inventory slot
            // template, and go under the ItemsLog root on the HUD.
            log.prefab = Engine.CreateAsset(() => Slot("Log", null)).gameObject;
            log.root = Make.Ui("ItemsLog", Hud.transform).transform;

            // The player screens: tabs, the pack reel, and the inventory menu.
            var tabs = Make.Ui("Tabs", PlayerCanvas.transform).AddComponent<PlayerTabsUIController>();
            // The button group sits on the tabs object and is later given only the inventory and
            // craft tabs; the Close button is not in it.
            tabs.activeGroup = tabs.gameObject.AddComponent<GameButtonGroup>();
            var inventoryMenu = Controller<InventoryMenuUIController>(PlayerCanvas, "InventoryMenu");
            var inventoryTab = Make.Button("Inventory", tabs.transform);
            // The inventory tab shows the menu through the player canvas's panel switch, while the
            // craft tab reuses the HUD menu's OpenCraftMenu handler.
            inventoryTab.onClick.AddPersistentListener<GameObject>(PlayerCanvas.SetActivePanel, inventoryMenu.gameObject);
            tabs.inventoryTab = inventoryTab.gameObject.AddComponent<GameButton>();
            tabs.craftTab = Make.Button("Craft", tabs.transform, hudMenu.OpenCraftMenu).gameObject.AddComponent<GameButton>();
            Make.Set(tabs.activeGroup, "_buttons", new System.Collections.Generic.List<GameButton> { tabs.inventoryTab, tabs.craftTab });
            Make.Button("Close", tabs.transform, PlayerCanvas.OpenHud);
            PlayerCanvas.TabsPanel = tabs;
            // The pack reel is given the plain slot's GameObject, not its SimpleUISlot component.
            PlayerCanvas.openPackPanel = OpenPack(slot.gameObject);
            Manager<OpenPackManager>();

            var inventory = Make.Ui("Inventory", inventoryMenu.transform).AddComponent<InventoryUIController>();
            var grid = Make.Ui("Grid", inventory.transform).transform;
            // The grid is shared: the inventory puts its slots under it, and the info controller
            // set up below uses the same root for its info and empty slots.
            Make.Set(inventory, "_rootTransform", grid);
            Make.Set(inventory, "_slotPrefab", slot.gameObject);
            Make.Set(inventory, "_buttonGroup", inventory.gameObject.AddComponent<GameButtonGroup>());
            Make.Set(inventory, "_destroyButton", Make.Button("Delete", inventory.transform, inventory.DeleteButton));
            Make.Set(inventory, "_splitButton", Make.Button("Split", inventory.transform, inventory.SplitButton));
            Make.Set(inventory, "_useButton", Make.Button("Use", inventory.transform, inventory.UseButton));
            inventory._inventoryInfo = inventory.gameObject.AddComponent<InventoryInfoUIController>();
            inventory._inventoryInfo._rootTransform = grid;
            inventory._inventoryInfo.infoSlot = info;
            inventory._inventoryInfo.emptySlot = empty;
            inventoryMenu._InventoryUiController = inventory;

            var equip = Controller<EquipSystemUIController>(inventoryMenu, "Equip");
            var wear = new System.Collections.Generic.List<PairSimpleUISlotEquipReference>();
            // One wear slot per EquipReference value, named after it and kept in the enum's value
            // order, so a new enum member gets a slot with no change here.
            foreach (EquipReference reference in System.Enum.GetValues(typeof(EquipReference)))
            {
                wear.Add(new PairSimpleUISlotEquipReference { Reference = reference, Slot = Slot(reference.ToString(), equip.transform).GetComponent<SimpleUISlot>() });
            }
            Make.Set(equip, "_wearSlots", wear.ToArray());
            Make.Set(equip, "DurabilityGradient", new UnityEngine.Gradient());
            // The player's EquipController is pointed at the visual controller on the same object,
            // whose right hand is a new empty child of the player.
            var equipment = Part<EquipController>(Player);
            var visual = Part<EquipVisualController>(Player);
            visual.RightHand = Make.Object("RightHand", Player.transform).transform;
            visual.Animator = Part<Animator>(Player);
            visual._IkManager = Part<HandsIKManager>(Player);
            equipment.EquipVisualManager = visual;

            var chestPanel = Controller<ChestUIController>(inventoryMenu, "Chest");
            Make.Set(chestPanel, "_rootTransform", Make.Ui("Grid", chestPanel.transform).transform);
            Make.Set(chestPanel, "_slotPrefab", slot.gameObject);
            Make.Set(chestPanel, "_buttonGroup", chestPanel.gameObject.AddComponent<GameButtonGroup>());
            Make.Button("TakeAll", chestPanel.transform, chestPanel.TakeAll);
            // The chest manager is created and linked in one line: its _uiController is the chest
            // panel built above.
            Make.Set(Manager<ChestController>(), "_uiController", chestPanel);

            var transfer = Controller<ItemTransferUIController>(inventoryMenu, "Transfer");
            // The transfer panel holds a single slot, under a root named Slot, built from the
            // shared template.
            Make.Set(transfer, "_rootTransform", Make.Ui("Slot", transfer.transform).transform);
            Make.Set(transfer, "_slotPrefab", slot.gameObject);
            transfer.ReciverTipText = Make.Text("Tip", transfer.transform);
            Make.Button("Move", transfer.transform, transfer.MoveItem);

            var inbox = Make.Ui("Inbox", inventoryMenu.transform).AddComponent<InboxUIController>();
            inbox._spawner = inbox.gameObject.AddComponent<SpawnerUIModule>();
            inbox._spawner._root = Make.Ui("List", inbox.transform).transform;
            // Mail rows are their own asset with a description but no action list, and the Open
            // button both spawns them and carries the count badge.
            inbox.prefab = Engine.CreateAsset(() => Slot("Mail", null, null, true)).GetComponent<SimpleUISlot>();
            inbox.indicator = Indicator(Make.Button("Open", inbox.transform, inbox.Spawn));

            var quickSlots = Manager<QuickSlotsManager>();
            // The HUD bar and the inventory bar are two separate controllers fed with the same
            // slot template; IsUse is true only on the HUD one.
            Make.Set(quickSlots, "_uiController", QuickSlots(Hud.transform, slot, true));
            Make.Set(quickSlots, "_inventoryController", QuickSlots(inventoryMenu.transform, slot, false));
            // Hidden after every panel under it is attached, so the menu starts closed.
            inventoryMenu.gameObject.SetActive(false);

            // Behind the player's spawn: a supply crate with one of each kind of item and, left of it, a small chest, as the
            // editor's "Initialize Chest" leaves it.
            var crate = Make.Component<DropBase>("SupplyCrate");
            crate.gameObject.AddComponent<BoxCollider>();
            crate.transform.position = new Vector3(0f, 0.5f, -3f);
            // Layer 29 is the same layer the loot sack gets in Sack.
            crate.gameObject.layer = 29;
            crate.IsActive = true;
            crate.DropItems = new[]
            {
                new DropItem(12000100, "LeatherHelmet", 1, 1f), new DropItem(12000101, "TravelBackpack", 1, 1f),
                new DropItem(13000101, "MakeshiftBow", 1, 1f), new DropItem(14000100, "Berries", 6, 1f),
                new DropItem(14000101, "Coconut", 2, 1f), new DropItem(16000100, "FlintArrow", 10, 1f),
                new DropItem(17000100, "StarterPack", 2, 1f), new DropItem(18000100, "BlueCrystal", 2, 1f)
            };
            Resources.RegisterPrefab("Creatures/Savage", Savage);
            // The Savage path registered on the line above is the one loaded here, so the
            // registration has to come first; the group is centred at (-40, 0, -40).
            CreatureGroup("Savages", Resources.Load<GameObject>("Creatures/Savage"), new Vector3(-40f, 0f, -40f), 100200, 1);
            var chest = Make.Component<ChestBase>("SmallChest");
            chest.gameObject.AddComponent<BoxCollider>();
            chest.transform.position = new Vector3(-3f, 0.5f, -3f);
            // The handler id is set before ChestInitialize, so the chest initializes with id 100
            // already in place.
            chest.InstanceSave.HandlerId = 100;
            chest.ChestInitialize();
        }

        /// <summary>A slot as the prefabs hold it: background, icon, count, fill bar and description, draggable.</summary>
        private static GameObject Slot(string name, Transform parent, SimpleUISlot actionPrefab = null, bool description = false)
        {
            var go = Make.Ui(name, parent);
            var slot = go.AddComponent<SimpleUISlot>();
            Make.Set(slot, "_background", go.AddComponent<Image>());
            slot._button = go.AddComponent<Button>();
            Make.Set(slot, "_icon", Make.Image("Icon", go.transform));
            Make.Set(slot, "_text", Make.Text("Text", go.transform));
            Make.Set(go.AddComponent<ImageFillUIModule>(), "_fill", Make.Image("Fill", go.transform));
            // The description module is always added; its _description stays null unless
            // description is true.
            Make.Set(go.AddComponent<DescriptionUIModule>(), "_description", description ? Make.Text("Description", go.transform) : null);
            go.AddComponent<DropUIModule>();
            go.AddComponent<DoubleClickUIModule>();
            Make.Set(go.AddComponent<GameButtonSpriteSwap>(), "_active", Make.Ui("Selected", go.transform));
            // Unity's bool conversion of an Object is false for null, so a slot built without an
            // action template gets no Actions spawner.
            if (actionPrefab)
            {
                Spawner(go, actionPrefab)._root = Make.Ui("Actions", go.transform).transform;
            }
            return go;
        }

        private static GameButtonIndicator Indicator(Button button)
        {
            // The badge is a child of the button holding the count text, and it starts hidden.
            var indicator = button.gameObject.AddComponent<GameButtonIndicator>();
            var badge = Make.Ui("Badge", button.transform);
            Make.Set(indicator, "_indicator", badge);
            Make.Set(indicator, "_text", Make.Text("Count", badge.transform));
            badge.SetActive(false);
            return indicator;
        }

        private static QuickSlotsUIController QuickSlots(Transform parent, SimpleUISlot slot, bool isUse)
        {
            // Each bar gets its own spawner on the bar object, fed with the shared slot template.
            var bar = Make.Ui("QuickSlots", parent).AddComponent<QuickSlotsUIController>();
            Make.Set(bar, "_spawner", Spawner(bar.gameObject, slot));
            Make.Set(bar, "IsUse", isUse);
            return bar;
        }

        /// <summary>The per-item menu: it moves under the slot it is opened on and holds one action button.</summary>
        private static ContextMenuUIController ContextMenu(SimpleUISlot action)
        {
            // The menu sits on the scene's Canvas, not the player canvas, and the Image added to
            // it is the one component listed to disable.
            var menu = Make.Ui("ContextMenu", Canvas).AddComponent<ContextMenuUIController>();
            Make.Set(menu, "_buttonPrefab", action.gameObject);
            Make.Set(menu, "_root", Make.Ui("Root", menu.transform).transform);
            Make.Set(menu, "_disableComponents", new Behaviour[] { menu.gameObject.AddComponent<Image>() });
            return menu;
        }

        /// <summary>The pack reel: a strip of slots laid out in a row that slides under the target dot.</summary>
        private static OpenPackUIController OpenPack(GameObject slot)
        {
            var pack = Make.Ui("OpenPack", PlayerCanvas.transform).AddComponent<OpenPackUIController>();
            pack.panel = Make.Ui("Panel", pack.transform);
            pack.name = Make.Text("Name", pack.panel.transform);
            pack.icon = Make.Image("Icon", pack.panel.transform);
            pack.CountText = Make.Text("Count", pack.panel.transform);
            pack.text = Make.Text("Tip", pack.panel.transform, "Tap to open");
            pack.ScrollRect = pack.panel.AddComponent<ScrollRect>();
            pack.anim = pack.panel.AddComponent<Animation>();
            pack.root = (RectTransform)Make.Ui("Strip", pack.panel.transform).transform;
            // 1200 wide fits twelve of Row's 100-unit steps.
            pack.root.sizeDelta = new Vector2(1200f, 100f);
            pack.root.gameObject.AddComponent<Row>();
            pack.targetDot = Make.Ui("Target", pack.panel.transform).transform;
            // The target dot sits 150 left of the panel's origin, level with the strip.
            pack.targetDot.localPosition = new Vector3(-150f, 0f, 0f);
            pack.simpleUiSlot = slot;
            Make.Button("Open", pack.panel.transform, pack.StartOpen);
            Make.Button("Speed", pack.panel.transform, pack.AddSpeed);
            pack.takeButton = Make.Button("Take", pack.panel.transform).gameObject;
            // Take only closes the reel: its click calls pack.SetActive(false), and the panel
            // below starts hidden.
            pack.takeButton.GetComponent<Button>().onClick.AddPersistentListener<bool>(pack.SetActive, false);
            pack.panel.SetActive(false);
            return pack;
        }

        /// <summary>The loot sack left when the inventory is full: a drop that gives back what did not fit.</summary>
        private static GameObject Sack()
        {
            var sack = new GameObject("Sack");
            sack.AddComponent<BoxCollider>();
            // A DropBase with no items set here, on layer 29 like the supply crate.
            sack.AddComponent<DropBase>();
            sack.layer = 29;
            return sack;
        }

        /// <summary>A savage: a creature that takes up a weapon of its level, in hand, on start.</summary>
        private static GameObject Savage()
        {
            var savage = Creature("Savage", new SmartAIData
            {
                Hunger = 100, DamageScores = 5, AttackRate = 1, AttackDistance = 1, ReactionRadius = 8, RunSpeed = 4, WalkSpeed = 1.5f,
                PatrolRadius = 5, GroupPatrolRadius = 4, SpawnTime = 600
            });
            // The equip manager is linked to the SmartAI already on the savage and to its own
            // visual controller, with a fresh RightHand child and HandsIKManager separate from the
            // player's.
            var preset = savage.AddComponent<PresetedEquipManager>();
            preset._aiToSetup = savage.GetComponent<SmartAI>();
            preset._VisualController = savage.AddComponent<EquipVisualController>();
            preset._VisualController.RightHand = Make.Object("RightHand", savage.transform).transform;
            preset._VisualController.Animator = Part<Animator>(savage);
            preset._VisualController._IkManager = savage.AddComponent<HandsIKManager>();
            return savage;
        }

        /// <summary>The horizontal layout group's part: the active children side by side, 100 apart, from the pivot.</summary>
        public sealed class Row : MonoBehaviour
        {
            /// <summary>
            /// LateUpdate runs after every Update in the frame, so these positions override any set
            /// during Update. An inactive child keeps its position and takes no step: with the
            /// second of three children inactive, the first lands at x 0 and the third at x 100.
            /// </summary>
            private void LateUpdate()
            {
                var x = 0f;
                foreach (Transform child in transform)
                {
                    if (child.gameObject.activeSelf)
                    {
                        child.localPosition = new Vector3(x, 0f, 0f);
                        x += 100f;
                    }
                }
            }
        }
    }
}
