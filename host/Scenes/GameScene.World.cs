/*
 * Builds the scene's world in a fixed call order: the boat, the global map, the wrecks, the
 * location manager, the weather, the day time, the campfires with their light manager, the sound,
 * the overlay, cutscenes and game events. The boat is placed beside the spawn and preset in
 * BoatManager. The global map part wires a top-down camera, the map screen, a path manager whose
 * time controller drives the voyage timer on the HUD, and pointers that follow the map camera.
 * MapIsland makes the tappable map spots, and Wreck builds each sea wreck from one of them. The
 * sound part builds two state machines and the zones that select their states. Hud and Player must
 * already be set by Build before any of this runs.
 */
using System.Collections.Generic;
using GALMEZA.Portable.UI;
using GALMEZA.Reusable;
using GALMEZA.Reusable.Scriptable;
using GALMEZA.Survival.Boating;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Survival.Boating.UI;
using GALMEZA.Survival.Cutscenes;
using GALMEZA.Survival.Environment;
using GALMEZA.Survival.Events;
using GALMEZA.Survival.Interact;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.SeamlessWorld;
using GALMEZA.Survival.ShipWreck;
using Other_Scripts;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// GameScene's world: the boat at x 16 beside the spawn, the global map (its camera, screen and the voyage), the
    /// wrecks out at sea, the streamed islands, weather, day, sound zones and the new-game cutscene's controller.
    /// </summary>
    public static partial class GameScene
    {
        static partial void BuildWorld()
        {
            var boat = Make.Component<BoatController>("Boat");
            // The deck is 2 deep in z, so it spans z 0.6 to 2.6 around this z of 1.6, which leaves
            // the walk line z = 0 just outside it.
            boat.transform.position = new Vector3(16f, 0f, 1.6f);
            boat.gameObject.layer = 29;
            boat.gameObject.AddComponent<OutlineEffector>();
            boat._agent = boat.gameObject.AddComponent<NavMeshAgent>();
            var deck = boat.gameObject.AddComponent<BoxCollider>();
            // Its deck (the top, the collider's height above its origin) is where Use puts the player; beside it, on the
            // walk line z = 0, the player is near enough to use it and not yet aboard.
            deck.size = new Vector3(3f, 3f, 2f);
            // The top is at -1 + 3/2 = 0.5 above the origin and the bottom at -1 - 1.5 = -2.5, so
            // the boat at y 0 has its deck 0.5 above the ground.
            deck.center = new Vector3(0f, -1f, 0f);
            Make.Set(boat, "_boxCollider", deck);
            // The scene's one boat is preset, so that a voyage loaded from the save finds it before the player is aboard.
            Manager<BoatManager>().boatController = boat;

            // BuildGlobalMap uses Hud and Player, which Build sets before it calls BuildWorld.
            BuildGlobalMap();
            BuildWrecks();
            Manager<LocationManager_v2>();
            BuildWeather();
            Make.Component<SetDayTime>("DayTime");
            // Five campfires behind the spawn; the light manager lights the four nearest the camera.
            foreach (var x in new[] { -20f, -10f, 0f, 10f, 30f })
            {
                // Each fire has no parent and gets its own Light, which is assigned to _light.
                var fire = Make.Component<GameFire>("Campfire", null);
                fire.transform.position = new Vector3(x, 0f, -8f);
                fire._light = fire.gameObject.AddComponent<Light>();
            }
            Manager<PointLightManager>();
            BuildSound();

            var overlay = Manager<OverlayManager>();
            // The overlay's two colours are half-transparent red and fully clear.
            overlay._color1 = new Color(1f, 0f, 0f, 0.5f);
            overlay._color2 = Color.clear;
            Manager<CutscenesController>();
            var events = Manager<GameEventsManager>();
            // The map event starts with no prefabs and no locations. The events array holds only
            // this one event, and the active list starts empty.
            var mapEvent = events.gameObject.AddComponent<GlobalMapGameEvent>();
            mapEvent.prefabs = new GameObject[0];
            mapEvent.locations = new Transform[0];
            events.array = new SimpleGameEvent[] { mapEvent };
            events._ActiveEvents = new List<SimpleGameEvent>();
        }

        private static void BuildGlobalMap()
        {
            Make.Button("Map", Hud.transform, Hud.OpenMap);
            var voyage = Make.Ui("Voyage", Hud.transform).AddComponent<PathUIController>();
            Make.Set(voyage, "_timer", Make.Text("Timer", voyage.transform));

            // The map camera looks down from above the player; the scale slider sets its height.
            var map = Manager<GlobalMapController>();
            // The camera sits at y 300 looking straight down; the look controller's height below
            // starts at the same 300.
            map.camera = Make.Component<Camera>("MapCamera", map.transform);
            map.camera.transform.position = new Vector3(0f, 300f, 0f);
            map.camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            map.camera.gameObject.AddComponent<CameraFogLayer>().EnableFog = false;
            map._LookController = map.camera.gameObject.AddComponent<GlobalMapLook>();
            // The height is bounded between 50 and 1000 and starts at 300.
            map._LookController.Hieght = new RangedFloatValue(50f, 1000f, 300f);
            Make.Set(map._LookController, "_target", Player.transform);

            var ui = map.UiController = Controller<GlobalMapUIController>(Ui, "GlobalMap");
            ui.Panel = Make.Ui("Panel", ui.transform);
            var panel = ui.Panel.transform;
            Make.Button("BackToGame", panel, ui.BackToGame);
            var scale = Make.Slider("Scale", panel);
            // The slider starts at the height's Percents, not at the raw 300.
            scale.value = map._LookController.Hieght.Percents;
            // ScaleValueChanged receives the slider itself as its argument, not the changed value.
            scale.onValueChanged.AddPersistentListener(ui.ScaleValueChanged, scale);

            var durability = Make.Ui("Boat", panel).AddComponent<BoatDurabilityUIController>();
            durability.panel = Make.Ui("Panel", durability.transform);
            durability.slider = Make.Slider("Durability", durability.panel.transform);
            durability._energyText = Make.Text("Energy", durability.panel.transform);

            var info = map.infoPanel = Make.Ui("Info", panel).AddComponent<InfoPanelUIController>();
            info.NameText = Make.Text("Name", info.transform);
            info.PvpText = Make.Text("Pvp", info.transform);
            info.resourcesRoot = Make.Ui("Resources", info.transform).transform;
            info.prefab = Engine.CreateAsset(() =>
            {
                var slot = Make.Image("Resource", null).gameObject.AddComponent<SimpleUISlot>();
                Make.Set(slot, "_icon", slot.GetComponent<Image>());
                return slot.gameObject;
            });
            info._swimPanel = Make.Ui("SwimPanel", info.transform);
            info.DriftButton = Make.Button("Drift", info._swimPanel.transform).gameObject;
            // Drift passes true to SwimButton and Swim passes false; both buttons sit in the swim
            // panel.
            info.DriftButton.GetComponent<Button>().onClick.AddPersistentListener(info.SwimButton, true);
            info._swimButton = Make.Button("Swim", info._swimPanel.transform).gameObject;
            info._swimButton.GetComponent<Button>().onClick.AddPersistentListener(info.SwimButton, false);
            info._tipPanel = Make.Text("Tip", info.transform, "Get aboard a boat to sail.").gameObject;
            Make.Button("Close", info.transform, info.Close);
            // The info panel starts hidden.
            info.gameObject.SetActive(false);

            var path = Manager<PathManager>();
            // All three path controllers share the path manager's object; the time controller
            // drives the voyage timer made on the HUD at 376.
            path._timeContoller = path.gameObject.AddComponent<PathTimeController>();
            path._timeContoller._UiController = voyage;
            path._visualContoller = path.gameObject.AddComponent<PathVisualController>();
            Make.Set(path._visualContoller, "_renderer", path.gameObject.AddComponent<LineRenderer>());
            Make.Set(path._visualContoller, "_material", Resources.Load<Material>("Materials/Path"));
            path._saveContoller = path.gameObject.AddComponent<PathSaveController>();

            var pointers = Manager<GlobalMapPointers>();
            // Pointers are placed against the map camera's transform, not the player's camera.
            pointers.Camera = map.camera.transform;
            pointers.Prefab = Engine.CreateAsset(() =>
            {
                // Each pointer is its own canvas, and the same object carries its LookAt.
                var pointer = Make.Canvas("Pointer").gameObject.AddComponent<PointerUIController>();
                pointer.canvas = pointer.GetComponent<Canvas>();
                pointer.pointerImage = Make.Image("Icon", pointer.transform);
                pointer.title = Make.Text("Title", pointer.transform);
                pointer.lookAt = pointer.gameObject.AddComponent<LookAt>();
                return pointer.gameObject;
            });
            Manager<MapGameEvents>();
        }

        /// <summary>A spot on the map: its data rows are named after it, and its collider (layer 28) takes map taps.</summary>
        public static IslandInfo MapIsland(string name, Transform parent, Vector3 position, Vector3 size)
        {
            var island = Make.Component<IslandInfo>(name, parent);
            island.transform.position = position;
            island.size = size;
            // A spot starts with no data rows; its icon is loaded from "Icons/" plus its name.
            island.IslandDatas = new IslandInfo.IslandData[0];
            island.Icon = Resources.Load<Sprite>("Icons/" + name);
            island.collider = Make.Object("Collider", island.transform);
            // The collider sits at half the spot's size and is at least 20 wide and 20 deep,
            // always 10 high. A zero size gives a 20 by 10 by 20 box at the origin; a size of (50,
            // 0, 30) gives a 50 by 10 by 30 box offset by (25, 0, 15).
            island.collider.transform.localPosition = size / 2f;
            island.collider.AddComponent<BoxCollider>().size = new Vector3(Mathf.Max(size.x, 20f), 10f, Mathf.Max(size.z, 20f));
            island.collider.layer = 28;
            // The collider starts inactive, so it takes no map taps until something enables it.
            island.collider.SetActive(false);
            return island;
        }

        private static void BuildWrecks()
        {
            var crate = Engine.CreateAsset(() =>
            {
                var go = Make.Object("WreckCrate");
                go.AddComponent<BoxCollider>();
                go.AddComponent<MeshRenderer>();
                go.AddComponent<OutlineEffector>();
                var drop = go.AddComponent<DropBase>();
                // Every crate is initialized as a "WreckCrate" drop and set active before it
                // becomes an asset.
                drop.Initialize("WreckCrate", true);
                drop.IsActive = true;
                return go;
            });
            var manager = Manager<WreckManager>();
            // There is one wreck, at (60, 0, 120), and its save id is 700.
            manager.Awalible = new[] { Wreck("Wreck", new Vector3(60f, 0f, 120f), 700, crate) };
            var offline = manager.gameObject.AddComponent<OfflineWreckEvent>();
            offline.Notify = true;
            // Three events share the manager's object; only the offline one is set to notify.
            manager.AllEvents = new GameTimeEvent[] { manager.gameObject.AddComponent<FirstWreckEvent>(), manager.gameObject.AddComponent<RegularWreckEvent>(), offline };
        }

        private static ShipWreckGenerator Wreck(string name, Vector3 position, int handlerId, GameObject crate)
        {
            // A wreck's spot has zero size, so its tap collider is the minimum 20 by 10 by 20 box
            // at its origin.
            var info = MapIsland(name, null, position, Vector3.zero);
            var wreck = info.gameObject.AddComponent<ShipWreckGenerator>();
            wreck.info = info;
            wreck.spawned = new List<GameObject>();
            // With a chance of 1 and a count of 3, each wreck holds three crates.
            wreck.data = new[] { new WreckData { obj = crate, chance = 1f, count = 3 } };
            // The save module sits on the spot's object, and its handler id keeps the wreck's
            // saved state apart from other saved instances.
            wreck.saveModule = info.gameObject.AddComponent<InstanceSave>();
            wreck.saveModule.HandlerId = handlerId;
            return wreck;
        }

        /// <summary>The weather and its effects, and the sky (GameScene holds them: no code loads the Weather scene).</summary>
        private static void BuildWeather()
        {
            var weather = Make.Component<SimpleWeather>("Weather");
            var fog = Make.Component<SimpleFog>("Fog", weather.transform);
            // The underwater fog receiver starts inactive, and the gradient is a new Gradient with
            // nothing set on it.
            fog.UnderwaterFogReciver = Make.Object("UnderwaterFog", fog.transform);
            fog.UnderwaterFogReciver.SetActive(false);
            fog.m_UnderwaterGradient = new UnityEngine.Gradient();
            fog.UnderwaterColor = new Color(0f, 0.3f, 0.4f, 1f);
            var rain = Make.Component<RainParticles>("Rain", weather.transform);
            var storm = Make.Component<LightningParticles>("Storm", weather.transform);
            // The weather is handed its effects in this order: fog, rain, storm.
            Make.Set(weather, "_effects", new AbstractWeatherEffect[] { fog, rain, storm });
            Make.Component<TOD_Sky>("Sky");
        }

        private static void BuildSound()
        {
            var sound = Manager<GameSoundManager>();
            // Clips are loaded as "Sounds/" plus the machine's name plus the state, so the ambient
            // Ocean state loads "Sounds/AmbientOcean". Ambient has three states and Additive has
            // two.
            sound.AmbientStateMachine = SoundMachine("Ambient", sound.transform, AmbientSoundState.Ocean, AmbientSoundState.Beach, AmbientSoundState.Jungle);
            sound.AdditiveStateMachine = SoundMachine("Additive", sound.transform, AmbientSoundState.Ocean, AmbientSoundState.Beach);
            Manager<SoundZoneManager>();
            // Both zones are centred on the origin, so the 50 by 20 by 50 beach lies inside the
            // 4000 by 200 by 4000 ocean.
            SoundZone("Ocean", null, Vector3.zero, new Vector3(4000f, 200f, 4000f), AmbientSoundState.Ocean);
            SoundZone("HomeBeach", null, Vector3.zero, new Vector3(50f, 20f, 50f), AmbientSoundState.Beach);

            var events = Manager<SoundEventsListenet>();
            // Shop and level-up sounds play through one AudioSource on the listener's own object.
            events._source = events.gameObject.AddComponent<AudioSource>();
            events._shopAudioClip = Resources.Load<AudioClip>("Sounds/Shop");
            events._playerLevelUpClip = Resources.Load<AudioClip>("Sounds/LevelUp");
        }

        /// <summary>One source per state, each with its own fading event asset (the fade lives on the asset).</summary>
        private static SoundStateMachine SoundMachine(string name, Transform parent, params AmbientSoundState[] states)
        {
            var machine = Make.Component<SoundStateMachine>(name, parent);
            var sources = new List<SoundStateMachine.SoundStateSource>();
            foreach (var state in states)
            {
                var audio = ScriptableObject.CreateInstance<FadingAudioEvent>();
                audio.Clips = new[] { Resources.Load<AudioClip>("Sounds/" + name + state) };
                // Each state's AudioSource is a child named after the state, such as "Ocean", and
                // it gets its own FadingAudioEvent created for it.
                sources.Add(new SoundStateMachine.SoundStateSource { State = state, Source = Make.Component<AudioSource>(state.ToString(), machine.transform), AudioEvent = audio });
            }
            Make.Set(machine, "_sources", sources);
            // Both machines start in the Beach state, which is one of the states each of them has.
            Make.Set(machine, "_currentState", AmbientSoundState.Beach);
            return machine;
        }

        public static SoundZone SoundZone(string name, Transform parent, Vector3 center, Vector3 size, AmbientSoundState state)
        {
            var zone = Make.Component<SoundZone>(name, parent);
            zone.transform.position = center;
            // The zone's size is set as its local scale rather than on a collider.
            zone.transform.localScale = size;
            zone.state = state;
            return zone;
        }
    }
}
