/*
 * Builds the player half of GameScene, in the order BuildPlayer calls it: the player object first,
 * then the HUD, the screens and managers, the effect assets, and the world props.
 * BuildPlayerObject returns the PlayerAttack, and the HUD step needs it because the attack button
 * calls its Attack method. The HUD step also links the smart-use UI to the player's
 * SmartUseController. Many fields are filled through Make.Set by field name rather than by
 * assignment. The props get fixed handler ids, 301 to 304, through PlayerSaved. The water's box
 * also holds the shark group's position from the creatures step.
 */
using CnControls;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Reusable.Scriptable.Powerups;
using GALMEZA.Survival.CrossHair;
using GALMEZA.Survival.DataBase.GameClasses;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Fishing;
using GALMEZA.Survival.GameOver;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.Interact.Farm;
using GALMEZA.Survival.Person;
using GALMEZA.Survival.Person.AnimatorEvents;
using GALMEZA.Survival.Person.Attack;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.Person.Level;
using GALMEZA.Survival.Person.Level.UI;
using GALMEZA.Survival.Person.UI;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// GameScene's player: the player object with its controller, stats, attack and interaction parts; its HUD,
    /// game-over and fishing screens; the effects; and the world objects the player's jobs use, in a row beside the
    /// spawn (x: -12 tree, -8 crate, -4 bush, 4 bed, 8 farm plot, 12 Christmas tree, 20 water).
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Keep this order: BuildPlayerHud takes the attack that BuildPlayerObject returns, and the
        /// HUD reaches parts already on Player.
        /// </summary>
        static partial void BuildPlayer()
        {
            var attack = BuildPlayerObject();
            BuildPlayerHud(attack);
            BuildPlayerScreens();
            BuildPlayerEffects();
            BuildPlayerWorld();
        }

        private static PlayerAttack BuildPlayerObject()
        {
            // Player is shared by every build step; here it gets its place, camera and parts.
            var player = Player;
            player.transform.position = new Vector3(0f, 1.1f, 0f);
            // The spawn marker copies the player's position, so it must come after the line above
            // sets it.
            Make.Component<PlayerSpawn>("PlayerSpawn").transform.position = player.transform.position;
            var camera = Make.Component<Camera>("Camera", player.transform);
            camera.tag = "MainCamera";
            // Local 0.6 above a player standing at y 1.1 puts the eye at world y 1.7.
            camera.transform.localPosition = new Vector3(0f, 0.6f, 0f);
            var target = Make.Component<FollowTarget>("PlayerTarget");
            target.FollowPlayer = true;
            target.PositionSyncSpeed = target.RotationSyncSpeed = Vector3.one;
            // A free camera circling the spawn (the origin) at its radius, turned by the joystick.
            var orbit = Make.Component<CameraSphereController>("OrbitCamera");
            orbit._target = Make.Object("OrbitCenter").transform;
            // The orbit camera starts 2 up and 3 back from its centre, about 3.6 away (the square
            // root of 4 + 9).
            orbit.transform.position = new Vector3(0f, 2f, -3f);
            orbit.gameObject.AddComponent<Camera>();
            orbit.gameObject.AddComponent<CameraLookController>();

            // The attack layer's clip, as the controller asset holds it: events at their times, held while paused.
            var animator = Part<Animator>(player);
            // Layer 2 gets a default state here, and the attack clip below is added to the same
            // layer.
            animator.Play("Default", 2);
            // All five event times lie inside the clip's 0.5 length, in the order begin, combo
            // start, peak, combo end, end.
            animator.AddClip(2, "Attack", "IsAttack", "IsAttackPaused", 0.5f,
                (0.05f, "OnAttackBegin"), (0.1f, "OnComboStart"), (0.2f, "OnAttackPeak"), (0.3f, "OnComboEnd"), (0.4f, "OnAttackEnd"));
            // Unity sends animation events to components on the animator's own object, so this
            // part goes on the player itself.
            Part<AttackAnimatorEvents>(player);

            // The controller shares the animator above, looks through the child camera, and
            // follows the PlayerTarget object.
            var controller = Part<PersonController>(player);
            controller._animator = animator;
            controller._firstPersonCamera.Camera = camera;
            controller._targetManager._targetRoot = target.transform;
            Part<PersonInput>(player)._controller = controller;
            var stamina = Part<PlayerStaminaManager>(player);
            var stats = Part<PlayerStats>(player);
            // One stamina manager is shared by the stats, the attack and the combo listener below.
            stats.staminaManager = stamina;
            // Each Make.Set call with new SourceBalance() gives that component its own balance
            // instance.
            Make.Set(stats, "_balance", new SourceBalance());
            Part<PlayerLevelManager>(player);
            Part<EquipController>(player);

            var attack = Part<PlayerAttack>(player);
            attack.StaminaManager = stamina;
            attack.BaseDamage = 5f;
            Make.Set(attack, "_animator", animator);
            // The hand sits 0.3 right of and 0.5 ahead of the camera, so bow, crossbow and rod
            // spawn points move with the view.
            var hand = Make.Object("Hand", camera.transform);
            hand.transform.localPosition = new Vector3(0.3f, 0f, 0.5f);
            var bow = player.AddComponent<BowAttack>();
            bow.ArrowDot = bow.ArrowTarget = hand.transform;
            var crossbow = player.AddComponent<CrossBowAttack>();
            crossbow.ArrowDot = hand.transform;
            var shot = player.AddComponent<ShotAttack>();
            shot._attackAudioSource = player.GetComponent<AudioSource>();
            var fishing = player.AddComponent<FishingAttack>();
            Make.Set(fishing, "_fishingRodSpawnDot", hand.transform);
            // The cork is a projectile asset built by PlayerProjectile with speed 5. It is much
            // slower than the arrows (30) and bolts (40).
            Make.Set(fishing, "_corkPrefab", Engine.CreateAsset(() => PlayerProjectile("Cork", 5f)));
            // This array holds seven weapons: a plain AttackWeapon, the spear, bow, crossbow,
            // shot, bucket and fishing. Each is a separate component on the player.
            Make.Set(attack, "attacks", new AttackWeapon[]
            {
                player.AddComponent<AttackWeapon>(), player.AddComponent<SpearAttack>(), bow, crossbow, shot,
                player.AddComponent<BucketAttack>(), fishing
            });
            // The projectile of each bow and crossbow supply row, at Items/<supply name>.
            foreach (var (supply, speed) in new[] { ("ReedArrow", 30f), ("FlintArrow", 30f), ("SteelArrow", 30f), ("IronBolt", 40f), ("BoneBolt", 40f) })
            {
                // Each iteration gets fresh supply and speed variables, so each factory keeps its
                // own pair. For example, Items/IronBolt builds a projectile with speed 40.
                Resources.RegisterPrefab("Items/" + supply, () => PlayerProjectile(supply, speed));
            }
            var combo = Part<AttackComboListener>(player);
            combo._playerAttack = attack;
            combo._staminaManager = stamina;

            // The interaction trigger sits at the player's waist, so that it reaches the floor the player stands on.
            var waist = Make.Component<InteractionTrigger>("Interaction", player.transform);
            // Local -0.5 below the player at y 1.1 puts the trigger at world y 0.6.
            waist.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            // The SphereCollider is made a trigger so it reports overlaps instead of blocking the
            // player.
            waist.GetComponent<SphereCollider>().isTrigger = true;
            Part<ScreenUseController>(player);
            Part<SmartUseController>(player);
            return attack;
        }

        /// <summary>
        /// A bare projectile: an ArrowScript with its LineRenderer and a speed, and no collider or
        /// mesh. Used for the cork and every arrow and bolt.
        /// </summary>
        private static GameObject PlayerProjectile(string name, float speed)
        {
            var go = new GameObject(name);
            var projectile = go.AddComponent<ArrowScript>();
            projectile._line = go.AddComponent<LineRenderer>();
            projectile.speed = speed;
            return go;
        }

        private static void BuildPlayerHud(PlayerAttack attack)
        {
            var hud = Hud.transform;
            // The HUD object points its Hud field at its own game object.
            Hud.Hud = Hud.gameObject;

            // The stat bars: a tap opens the inventory on food that helps.
            var stats = Make.Ui("Stats", hud).transform;
            // Each call builds one tappable bar; PlayerIndicator shows the shared layout.
            PlayerIndicator<PlayerHealthIndicator>("Health", stats);
            PlayerIndicator<PlayerHungerIndicator>("Hunger", stats);
            PlayerIndicator<PlayerThristIndicator>("Thirst", stats);
            PlayerIndicator<PlayerEnergyIndicator>("Energy", stats);

            var stamina = Make.Ui("Stamina", hud).AddComponent<StaminaUIController>();
            var staminaPanel = Make.Image("Panel", stamina.transform);
            Make.Set(stamina, "_panel", staminaPanel.gameObject);
            Make.Set(stamina, "_fillImage", Make.Image("Fill", staminaPanel.transform));
            // The stamina panel's image is both the panel shown and the image that gets tinted.
            stamina.tintImage = staminaPanel;

            var level = Make.Ui("Level", hud).AddComponent<PlayerLevelUIController>();
            Make.Set(level, "_fillImage", Make.Image("Fill", level.transform));
            Make.Set(level, "_bonusImage", Make.Image("Bonus", level.transform));
            Make.Set(level, "_levelText", Make.Text("Text", level.transform));

            var statistics = Make.Ui("Statistics", hud).AddComponent<GameStatisticsUIController>();
            Make.Set(statistics, "_minuteText", Make.Text("Minute", statistics.transform));
            Make.Set(statistics, "_sessionText", Make.Text("Session", statistics.transform));
            Make.Set(statistics, "_levelText", Make.Text("Level", statistics.transform));

            var effects = Make.Ui("Effects", hud).AddComponent<EffectsUIController>();
            // The effect slot prefab is built once as an asset: a button slot with an icon and a
            // description text. The spawner then creates slots under the effects panel from it.
            Make.Set(effects, "_spawner", Spawner(effects.gameObject, Engine.CreateAsset(() =>
            {
                var slot = ButtonSlot("Effect");
                Make.Set(slot, "_icon", Make.Image("Icon", slot.transform));
                Make.Set(slot.gameObject.AddComponent<DescriptionUIModule>(), "_description", Make.Text("Description", slot.transform));
                return slot;
            })));

            Make.Ui("Compass", hud).AddComponent<CompassUIController>();

            // The crosshair sits mid-screen: the attack ray goes through it.
            var crossHair = Make.Ui("CrossHair", hud).AddComponent<CrossHairUIController>();
            // The screen size is read once, when the HUD is built. At 1920×1080 this gives (960,
            // 540).
            crossHair.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            var root = Make.Ui("Root", crossHair.transform).transform;
            Make.Set(crossHair, "root", root);
            Make.Set(crossHair, "_image", Make.Image("Image", root));
            Make.Set(crossHair, "_damageIndicator", Make.Image("Damage", root));
            Make.Set(crossHair, "def", Color.white);
            Make.Set(crossHair, "canAttack", Color.red);
            // The array is empty, so no attack type is paired with its own crosshair sprite.
            crossHair.arrayAttackTypes = new CrossHairUIController.PairSpriteAttackType[0];

            var controls = Make.Ui("Controlls", hud).AddComponent<PlayerControllsUIController>();
            Hud.UserControlls = controls;
            var panel = Make.Ui("ControllsPanel", controls.transform).transform;
            controls.ControllsPanel = panel.gameObject;
            controls.Joystick = Make.Ui("Joystick", panel).AddComponent<SimpleJoystick>();
            controls.TouchPad = Make.Ui("TouchPad", panel);
            controls.TouchPad.AddComponent<UserControl>();
            // The Run and Crouch toggles call the controls' setters. The AutoAttack toggle is kept
            // on the controls as well.
            SelfToggle("Run", panel, controls.SetRun);
            SelfToggle("Crouch", panel, controls.SetCrouch);
            controls.UseButton = Make.Ui("Use", panel);
            controls.UseButton.AddComponent<SimpleJoystick>();
            controls.UseProgress = Make.Image("Progress", controls.UseButton.transform);
            controls.AttackPanel = Make.Ui("AttackPanel", panel);
            // This button calls the PlayerAttack built in BuildPlayerObject, which is why this
            // method takes it as a parameter.
            controls.AttackButton = Make.Button("Attack", controls.AttackPanel.transform, attack.Attack).gameObject;
            controls.AutoAttackToggle = SelfToggle("AutoAttack", controls.AttackPanel.transform, controls.SetAutoAttack);
            controls.WeaponIcon = Make.Image("Weapon", controls.AttackPanel.transform);
            controls.Durability = Make.Image("Durability", controls.AttackPanel.transform);
            controls.BuildPanel = Make.Ui("BuildPanel", controls.transform);
            // The build panel sits beside the controls panel, not inside it. Its three buttons
            // call the controls' Accept, Cansel and Rotate.
            Make.Button("Accept", controls.BuildPanel.transform, controls.Accept);
            Make.Button("Cancel", controls.BuildPanel.transform, controls.Cansel);
            Make.Button("Rotate", controls.BuildPanel.transform, controls.Rotate);

            var smartUse = Make.Ui("SmartUse", hud).AddComponent<SmartUseUIController>();
            Make.Set(smartUse, "_backgroundsRoot", Make.Ui("Backgrounds", smartUse.transform).transform);
            Make.Set(smartUse, "_optionsRoot", Make.Ui("Options", smartUse.transform).transform);
            // Both smart-use prefabs are created as assets: the background is a button slot and
            // the option is a text.
            Make.Set(smartUse, "_backgroundPrefab", Engine.CreateAsset(() => ButtonSlot("Option")));
            Make.Set(smartUse, "_optionPrefab", Engine.CreateAsset(() => Make.Text("Option", null)));
            Make.Set(Part<SmartUseController>(Player), "_uiController", smartUse);
        }

        /// <summary>
        /// Makes a button, adds the indicator T to it, and wires a click to the indicator's
        /// OpenInventory.
        /// </summary>
        private static void PlayerIndicator<T>(string name, Transform parent) where T : PlayerBaseIndicator
        {
            var indicator = Make.Button(name, parent).gameObject.AddComponent<T>();
            indicator.GetComponent<Button>().onClick.AddPersistentListener(indicator.OpenInventory);
            Make.Set(indicator, "_fillImage", Make.Image("Fill", indicator.transform));
            // Transform.Find only searches direct children. The button needs a child named exactly
            // Text, or GetComponent is called on null.
            Make.Set(indicator, "_displayText", indicator.transform.Find("Text").GetComponent<Text>());
            Make.Set(indicator, "_graphicTint", indicator.gameObject.AddComponent<GraphicTint>());
        }

        /// <summary>
        /// Builds the game-over and fishing screens and hands each to its manager. It also wires
        /// the overlay, target-info, post-process and day-cycle managers.
        /// </summary>
        private static void BuildPlayerScreens()
        {
            var gameOver = Controller<GameOverUIConroller>(Ui, "GameOver");
            gameOver._TimerText = Make.Text("Timer", gameOver.transform);
            gameOver._crystalText = Make.Text("Crystals", gameOver.transform);
            gameOver._crystalImage = Make.Image("Crystal", gameOver.transform).gameObject;
            Make.Button("Respawn", gameOver.transform, gameOver.RespawnNow);
            // The game-over manager gets this controller, so it can show the screen with its
            // timer, crystal count and respawn button.
            Manager<GameOverManager>().GameOverUIConroller = gameOver;

            var fishing = Controller<FishingUIController>(Ui, "Fishing");
            fishing.Title = Make.Text("Title", fishing.transform);
            // The pull and swipe panels are built under the fishing screen and then handed to it
            // as its two panels.
            var pull = Controller<FishingPullUIController>(fishing, "Pull");
            Make.Set(pull, "_pullButton", Make.Button("Pull", pull.transform, pull.Pull));
            Make.Set(pull, "rotateImage", Make.Ui("Rotate", pull.transform).transform);
            // The Vector4 holds two ranges: x to y is -200 to 200, and z to w is -100 to 100.
            Make.Set(pull, "randomLimitsVector2", new Vector4 { x = -200f, y = 200f, z = -100f, w = 100f });
            Make.Set(pull, "tip", Make.Text("Tip", pull.transform, "Pull!").gameObject);
            var swipe = Controller<FishingSwipeUIController>(fishing, "Swipe");
            Make.Set(swipe, "_fillProgress", Make.Image("Fill", swipe.transform));
            Make.Set(fishing, "_panelPull", pull);
            Make.Set(fishing, "_panelSwipe", swipe);
            Make.Set(fishing, "_breakButton", Make.Button("Break", fishing.transform, fishing.Cancel).gameObject);
            Manager<FishingSystem>().UiController = fishing;

            var overlay = Manager<OverlayManager>();
            // The fade and damage images go on the top canvas, not the HUD.
            overlay.FadeImage = Make.Image("Fade", Canvas);
            overlay.DamageImage = Make.Image("Damage", Canvas);
            var target = Manager<TargetInfoUIController>();
            var targetPanel = Make.Image("TargetInfo", Hud.transform);
            Make.Set(target, "_panel", targetPanel.gameObject);
            Make.Set(target, "_fillBar", Make.Image("Fill", targetPanel.transform));
            Make.Set(target, "_targetName", Make.Text("Name", targetPanel.transform));
            var postProcess = Manager<PostProcessManager>();
            // The stealth volume is a part on the post-process manager's own object.
            postProcess._stealthVolume = Part<PostProcessVolume>(postProcess.gameObject);
            Manager<DayCycleManager>();
        }

        private static void BuildPlayerEffects()
        {
            // The effects are assets: one instance of each for the run, as Resources gives them.
            var bonus = Resources.Load<ExperienceBonusEffect>("Effects/DailyExperience");
            var premium = Resources.Load<PremiumAccountEffect>("Effects/PremiumAccount");
            var regeneration = Resources.Load<ContinuousHealEffect>("Effects/Regeneration");
            var heal = Resources.Load<HealupEffect>("Effects/Heal");
            var speed = Resources.Load<SpeedupContiniousEffect>("Effects/Speedup");
            // The bonus asset's HandlerId acts as the marker. While it is empty, all five assets
            // are seeded together; once it is set, the whole block is skipped and the values
            // already on these shared instances stand.
            if (string.IsNullOrEmpty(bonus.HandlerId))
            {
                Make.Set(bonus, "_handlerId", "DailyExperience");
                bonus.Name = "DailyExperience";
                Make.Set(bonus.Data, "_totalExperience", 100f);
                bonus.Data.ExperiencePercents = 0.5f;
                Make.Set(premium, "_handlerId", "PremiumAccount");
                premium.Name = "PremiumAccount";
                // Both the daily bonus and the premium account are given 0.5 as their experience
                // share.
                premium.ExperiencePercents = 0.5f;
                Make.Set(regeneration, "_handlerId", "Regeneration");
                Make.Set(regeneration, "_totalHeal", 60f);
                Make.Set(regeneration, "_time", 30f);
                // Heal gets no handler id. It is also left out of the saved list below and is only
                // applied from its button.
                heal.HealValue = 100f;
                Make.Set(speed, "_handlerId", "Speedup");
                speed.SpeedFactor = 1.5f;
            }
            Manager<GameEffectsManager>();
            // The saves manager's list holds four effects: bonus, premium, regeneration and speed.
            Make.Set(Manager<EffectsSavesManager>(), "_possibleEffects", new System.Collections.Generic.List<SimpleContiniousEffect> { bonus, premium, regeneration, speed });
            Make.Set(Manager<DailyExperienceController>(), "_effect", bonus);
            Make.Set(Manager<PremiumAccountEffectController>(), "_effect", premium);

            var boosts = Make.Ui("Boosts", Hud.transform).transform;
            // Each boost button applies its effect to Player when tapped.
            Make.Button("Heal", boosts).onClick.AddPersistentListener(heal.ApplyTo, Player);
            Make.Button("Regeneration", boosts).onClick.AddPersistentListener(regeneration.ApplyTo, Player);
            Make.Button("Speedup", boosts).onClick.AddPersistentListener(speed.ApplyTo, Player);
        }

        /// <summary>
        /// Makes a prop with a box collider of the given size and an OutlineEffector. The position
        /// is set in world space after parenting, so a child keeps the world place it is given.
        /// </summary>
        private static GameObject PlayerWorldObject(string name, Vector3 position, Vector3 size, Transform parent = null)
        {
            var go = Make.Object(name, parent);
            go.transform.position = position;
            go.AddComponent<BoxCollider>().size = size;
            go.AddComponent<OutlineEffector>();
            return go;
        }

        private static T PlayerSaved<T>(GameObject go, int handlerId) where T : InstanceSave
        {
            var save = go.AddComponent<T>();
            save.HandlerId = handlerId;
            // The scene name comes from the object's scene at the moment this is called.
            save.Scene = go.scene.name;
            return save;
        }

        /// <summary>
        /// Lays out the props beside the spawn. The tree and bush are respawning drop sources; the
        /// crate, bed, farm plot, Christmas tree and water are set up one by one.
        /// </summary>
        private static void BuildPlayerWorld()
        {
            // A tree to cut and a bush to pick: their balance, drops and respawn come from SourceBalance/SourceDrop.
            foreach (var source in new[] { ("Tree", -12f, 1.5f, 4f, 301), ("Bush", -4f, 1.2f, 2f, 302) })
            {
                // The tuple holds name, x, z, height and id. The tree's height is 4, so its centre
                // is at y 2 and its box spans y 0 to 4. The bush, 2 high, is centred at y 1.
                var go = PlayerWorldObject(source.Item1, new Vector3(source.Item2, source.Item4 / 2f, source.Item3), new Vector3(1f, source.Item4, 0.5f));
                PlayerSaved<RespawnModule>(go, source.Item5);
                go.AddComponent<DropBase>();
                Make.Set(go.AddComponent<EnvironmentObject>(), "_balance", new SourceBalance());
            }

            var crate = PlayerWorldObject("Crate", new Vector3(-8f, 0.5f, 1.2f), new Vector3(1f, 1f, 0.5f)).AddComponent<DropBase>();
            // The crate is initialised under its own name with true and switched active, like the
            // feed sack.
            crate.Initialize("Crate", true);
            crate.IsActive = true;

            var bed = PlayerWorldObject("Bed", new Vector3(4f, 0.5f, 1.2f), new Vector3(2f, 1f, 0.5f));
            // The bed's own transform is the laying position.
            bed.AddComponent<SleepingPlaceInteractable>().layingPosition = bed.transform;

            // One time canvas asset is shared by the farm plot and the Christmas tree.
            var timeCanvas = Engine.CreateAsset(() =>
            {
                var canvas = Make.Canvas("TimeCanvas").gameObject.AddComponent<SimpleWorldCanvas>();
                Make.Set(canvas, "_canvas", canvas.GetComponent<Canvas>());
                Make.Set(canvas, "_text", Make.Text("Text", canvas.transform));
                Make.Set(canvas, "_fillImage", Make.Image("Fill", canvas.transform));
                return canvas.gameObject;
            });

            // The farm plot: planting while its drop is empty, gathering once grown.
            var plot = PlayerWorldObject("FarmPlot", new Vector3(8f, 0.5f, 1.2f), new Vector3(1f, 1f, 0.5f));
            var machine = plot.AddComponent<InteractableStateMachine>();
            var farm = plot.AddComponent<FarmInteractable>();
            farm._dropBase = plot.AddComponent<DropBase>();
            farm.worldTimeCanvas = timeCanvas;
            Make.Set(farm, "_instanceSave", PlayerSaved<InstanceSave>(plot, 303));
            // The state machine holds the plot's drop first and the farm second, so both can be
            // reached through one interaction.
            machine.allInteractable = new InteractableBase[] { farm._dropBase, farm };

            // The Christmas tree, with its gifts in front of it.
            var tree = PlayerWorldObject("XMassTree", new Vector3(12f, 1f, 1.6f), new Vector3(1f, 2f, 1f));
            // Shifting the centre by -0.3 puts the tree's box at world z 1.3, spanning z 0.8 to
            // 1.8.
            tree.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, -0.3f);
            var xmass = tree.AddComponent<XMassInteractable>();
            xmass.worldTimeCanvas = timeCanvas;
            xmass.MaterialLerp = Resources.Load<Material>("Materials/XMassTree");
            Make.Set(xmass, "_instanceSave", PlayerSaved<InstanceSave>(tree, 304));
            // Under the tree, the gifts keep the world place (12, 0.25, 1). Their box spans z 0.85
            // to 1.15.
            xmass._dropBase = PlayerWorldObject("XMassGifts", new Vector3(12f, 0.25f, 1f), new Vector3(1f, 0.5f, 0.3f), tree.transform).AddComponent<DropBase>();

            // Water ahead of x = 20: a bucket fills from it, a fishing cork lands on it.
            var water = PlayerWorldObject("Water", new Vector3(20f, 0.7f, 16f), new Vector3(4f, 1.4f, 28f));
            water.tag = "Water";
            // Layer 4 is Unity's built-in Water layer, matching the tag above.
            water.layer = 4;
            var well = water.AddComponent<DropBase>();
            // The water drop is initialised with only its name, unlike the crate and the sack,
            // which also pass true.
            well.Initialize("Water");
            well.IsActive = true;
        }
    }
}
