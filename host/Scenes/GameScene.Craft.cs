using System.Collections.Generic;
using GALMEZA.Portable.Extensions;
using GALMEZA.Portable.UI;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.Survival.Build;
using GALMEZA.Survival.Chests;
using GALMEZA.Survival.Craft;
using GALMEZA.Survival.Craft.UI;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// GameScene's craft and build: the workbench, the craft menu in the player canvas, the build menu, the upgrade
    /// panel, and the prefabs of the building pieces and of the inventory's chests.
    /// </summary>
    public static partial class GameScene
    {
        static partial void BuildCraft()
        {
            var craft = Manager<CraftManager>();
            CraftMenu(craft);
            // In the row of things beside the spawn, past the tree: driftwood to gather the craft's resources, and the
            // workbench.
            var driftwood = Make.Component<BoxCollider>("Driftwood");
            driftwood.transform.position = new Vector3(-16f, 0.5f, 1.2f);
            driftwood.size = new Vector3(1f, 1f, 0.5f);
            var drop = driftwood.gameObject.AddComponent<DropBase>();
            drop.Initialize("Driftwood", true);
            drop.IsActive = true;
            var bench = Make.Component<GameWorkbench>("Workbench");
            bench.transform.position = new Vector3(-20f, 0.5f, 1.2f);
            bench.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.5f);
            Make.Set(bench.InstanceSave, "_handlerId", 200);

            // The pieces stand on the terrain (their Tags); the ground is the scene's terrain.
            GameObject.Find("Ground").tag = "Terrain";
            var carcass = Carcass();
            var build = Manager<BuildController>();
            build.CarcassData = carcass;
            var audio = ScriptableObject.CreateInstance<SimpleAudioEvent>();
            audio.Clips = new AudioClip[0];
            build.AudioEvent = audio;
            build.BuildEffector = build.gameObject.AddComponent<MaterialSwapEffector>();
            Manager<MatrixManager>();
            BuildMenu();
            Manager<BuildingUpgradeManager>()._uiController = UpgradePanel();

            var dot = Engine.CreateAsset(() => new GameObject("Dot"));
            Resources.RegisterPrefab("BuildPrimitives/Wooden/WoodenFoundation",
                () => Piece<BuildData>("WoodenFoundation", BuildType.Foundation, carcass, dot, 15000210));
            Resources.RegisterPrefab("BuildPrimitives/Wooden/WoodenWall", () => Piece<BuildObject>("WoodenWall", BuildType.Wall, carcass, dot, 0));
            Resources.RegisterPrefab("BuildPrimitives/Stone/StoneFoundation",
                () => Piece<BuildData>("StoneFoundation", BuildType.Foundation, carcass, dot, 0));
            // The inventory's chests are built as free-standing furniture.
            foreach (var chest in new[] { "SmallChest", "LargeChest" })
            {
                Resources.RegisterPrefab("BuildPrimitives/" + chest, () => Chest(Piece<BuildObject>(chest, BuildType.Null, carcass, dot, 0)));
            }
        }

        /// <summary>The craft menu: the recipe list and the panel with its check, progress and take parts.</summary>
        private static void CraftMenu(CraftManager craft)
        {
            var slot = ListSlot("Slot");
            var menu = Controller<CraftingMenuUIController>(PlayerCanvas, "CraftingMenu");
            Make.Button("Close", menu.transform, PlayerCanvas.OpenHud);

            var panel = Controller<CraftPanelUIController>(menu, "Panel");
            Make.Set(panel, "PanelName", Make.Text("Name", panel.transform));
            Make.Set(panel, "DescriptionText", Make.Text("Description", panel.transform));
            Make.Set(panel, "_resultsRoot", Make.Ui("Results", panel.transform).transform);
            Make.Set(panel, "_resourcePrefab", slot.gameObject);

            var check = Controller<CraftCheckUIController>(panel, "Check");
            Make.Set(check, "_resourcesRoot", Make.Ui("Resources", check.transform).transform);
            Make.Set(check, "_resourcePrefab", slot.gameObject);
            Make.Set(check, "TimerText", Make.Text("Time", check.transform));
            var notEnough = Make.Ui("NotEnough", check.transform);
            Make.Set(check, "NotEnoughtPanel", notEnough);
            Make.Set(check, "NotEnoughtText", Make.Text("Text", notEnough.transform));
            Make.Set(check, "ActivateButton", Make.Button("Craft", check.transform, panel.StartCraft).gameObject);
            Make.Button("More", check.transform).onClick.AddPersistentListener<int>(check.ChangeMultiplier, 1);
            Make.Button("Less", check.transform).onClick.AddPersistentListener<int>(check.ChangeMultiplier, -1);
            Make.Set(panel, "checkPanelController", check);

            var progress = Controller<CraftProgressUIConroller>(panel, "Progress");
            progress.ProgressText = Make.Text("Time", progress.transform);
            progress.ProgressFill = Make.Image("Fill", progress.transform);
            Make.Button("Cancel", progress.transform, panel.CancelCraft);
            Make.Button("Accelerate", progress.transform, panel.AccelerateCraft);
            panel.craftProgressController = progress;

            panel.TakePanel = Make.Ui("Take", panel.transform);
            panel.TakePanel.AddComponent<CraftTakeUIController>();
            Make.Button("Take", panel.TakePanel.transform, panel.TakeCrafted);

            // The recipe list comes after the panel, so that opening the menu shows a running craft in the panel
            // after the panel's own reset.
            var recepies = Controller<CraftRecepiesUIController>(menu, "Recepies");
            recepies._spawner = Spawner(recepies.gameObject, ListSlot("Recipe"));
            Make.Set(recepies, "_group", recepies.gameObject.AddComponent<GameButtonGroup>());
            craft.RecepiesUiController = recepies;
            craft.PanelUiController = panel;
        }

        /// <summary>
        /// The build menu under the HUD: one slot per building recipe, each listing its resources, or one per construction item.
        /// </summary>
        private static void BuildMenu()
        {
            var menu = Controller<BuildMenuUIController>(Hud, "BuildMenu");
            Make.Button("Close", menu.transform, menu.Disable);
            var list = Controller<BuildRecepiesUIController>(menu, "Recepies");
            menu.buildRecepiesUIController = list;
            // The tabs: the building recipes, or the constructions in the inventory.
            Make.Button("Buildings", menu.transform, list.CreateRecipies);
            Make.Button("Furniture", menu.transform, list.CreateFurniture);
            var recipe = Engine.CreateAsset(() =>
            {
                var slot = ListSlot("Recipe");
                Spawner(slot.gameObject, ListSlot("Resource"))._root = Make.Ui("Resources", slot.transform).transform;
                return slot;
            });
            list.Spawner = Spawner(list.gameObject, recipe);
        }

        private static BuildingUpgradeUIController UpgradePanel()
        {
            var upgrade = Make.Ui("BuildingUpgrade", Canvas).AddComponent<BuildingUpgradeUIController>();
            upgrade.Panel = Make.Ui("Panel", upgrade.transform);
            Make.Set(upgrade, "_spawner", Spawner(Make.Ui("Resources", upgrade.Panel.transform), ListSlot("Resource")));
            var button = Make.Button("Upgrade", upgrade.Panel.transform);
            button.onClick.AddPersistentListener<bool>(upgrade.UpgradeButton, true);
            upgrade._upgradeButton = button.gameObject;
            var close = Make.Button("Close", upgrade.Panel.transform);
            close.onClick.AddPersistentListener<bool>(upgrade.UpgradeButton, false);
            upgrade.CloseButton = close.gameObject;
            return upgrade;
        }

        /// <summary>A list slot prefab: a button with its label, an icon and a background, that a group can toggle.</summary>
        private static SimpleUISlot ListSlot(string name)
        {
            return Engine.CreateAsset(() =>
            {
                var slot = ButtonSlot(name);
                Make.Set(slot, "_icon", Make.Image("Icon", slot.transform));
                Make.Set(slot, "_background", slot.GetComponent<Image>());
                slot.gameObject.AddComponent<GameButton>();
                return slot;
            });
        }

        /// <summary>
        /// The joints of a 3 x 3 m foundation: foundations two cells away on each side, and walls on its edges one cell
        /// up; walls at ±x are turned to run along z. Each type turns by a quarter.
        /// </summary>
        private static CarcassData Carcass()
        {
            var carcass = ScriptableObject.CreateInstance<CarcassData>();
            var dots = new List<CarcassDot>();
            foreach (var side in new[] { Vector3.right, Vector3.right * -1f, Vector3.forward, Vector3.forward * -1f })
            {
                var turn = Quaternion.Euler(0f, side.x != 0f ? 90f : 0f, 0f);
                dots.Add(new CarcassDot
                {
                    Name = "Foundation", BuildType = BuildType.Foundation, WorldLocalDelta = side * 3f, WorldLocalRotation = Quaternion.identity,
                    MatrixLocalDelta = side * 2f
                });
                dots.Add(new CarcassDot
                {
                    Name = "Wall", BuildType = BuildType.Wall, WorldLocalDelta = side * 1.5f + Vector3.up * 0.5f, WorldLocalRotation = turn,
                    MatrixLocalDelta = side + Vector3.up
                });
            }
            carcass.Dots = dots.ToArray();
            // A square foundation needs no turning: only walls have a rotation step.
            carcass.RotationSteps = new[] { Step(BuildType.Wall) };
            return carcass;
        }

        private static CarcassRotationStep Step(BuildType type)
        {
            return Make.Set(new CarcassRotationStep { BuildType = type, Name = type.ToString() }, "_rotationStep", new Vector3(0f, 90f, 0f));
        }

        /// <summary>
        /// A building piece as the prefab holds it after the editor's "Init Colliders" and "Find Interactables": its
        /// collider and its upgrade switched off until it is placed. upgradeId is the UltimateData id that the upgrade's
        /// "Initialize" looks up by the piece's name (0: no upgrade). Size keeps its default, one cell up, so that
        /// FindDependencies finds what rests on the piece on each side.
        /// </summary>
        private static GameObject Piece<T>(string name, BuildType type, CarcassData carcass, GameObject dot, int upgradeId) where T : BuildObject
        {
            var go = new GameObject(name);
            var piece = go.AddComponent<T>();
            piece.BuildType = type;
            piece.Tags = new[] { "Terrain" };
            piece.combineDeactivate = new GameObjectVector3Pair[0];
            var box = go.AddComponent<BoxCollider>();
            // A foundation is a low slab that the player steps onto.
            box.size = type == BuildType.Wall ? new Vector3(3f, 3f, 0.3f) : new Vector3(3f, 0.3f, 3f);
            box.center = Vector3.up * box.size.y / 2f;
            box.enabled = false;
            Make.Set(piece, "_colliders", new List<Collider> { box });
            var behaviours = new List<MonoBehaviour>();
            if (upgradeId != 0)
            {
                var upgrade = go.AddComponent<BuildingUpgradeInteractable>();
                upgrade.SourceObjectId = upgradeId;
                upgrade.enabled = false;
                behaviours.Add(upgrade);
            }
            Make.Set(piece, "_activateBehaviours", behaviours.ToArray());
            go.AddComponent<InstanceSave>();
            if (type != BuildType.Null)
            {
                // A wall or foundation can be broken; its health comes from SourceBalance by its name.
                Make.Set(go.AddComponent<EnvironmentObject>(), "_balance", new SourceBalance());
            }
            if (piece is BuildData data)
            {
                data.CarcassAsset = carcass;
                data.VisualDotPrefab = dot;
                data.DotsData = new ConnectionDot[0];
            }
            return go;
        }

        /// <summary>A chest piece as "Initialize Chest" leaves it: its capacity from the balance, shut until placed.</summary>
        private static GameObject Chest(GameObject go)
        {
            var box = go.GetComponent<BoxCollider>();
            box.size = new Vector3(1f, 1f, 0.6f);
            box.center = Vector3.up * 0.5f;
            var chest = go.AddComponent<ChestBase>();
            chest.ChestInitialize();
            chest.enabled = false;
            Make.Set(go.GetComponent<BuildObject>(), "_activateBehaviours", new MonoBehaviour[] { chest });
            return go;
        }
    }
}
