using System;
using System.Collections.Generic;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Survival.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    /// <summary>
    /// GameScene: its scene context, the game UI tree and the world. Each area adds its part in its own file
    /// (GameScene.Area.cs), sharing the scene's managers through Manager&lt;T&gt;() and the UI tree through Controller&lt;T&gt;().
    /// </summary>
    public static partial class GameScene
    {
        private static Dictionary<Type, Component> _managers;
        private static Dictionary<UIControllerParent, List<UIController>> _children;

        public static SceneContext Context { get; private set; }
        public static Transform Canvas { get; private set; }
        public static GameUIManager Ui { get; private set; }
        public static GameCanvasUIController Hud { get; private set; }
        public static PlayerCanvasUIController PlayerCanvas { get; private set; }
        public static GameObject Player { get; private set; }

        public static void Build()
        {
            _managers = new Dictionary<Type, Component>();
            _children = new Dictionary<UIControllerParent, List<UIController>>();
            Context = Make.Component<SceneContext>("SceneContext");
            var ground = Make.Component<BoxCollider>("Ground");
            ground.size = new Vector3(2000f, 1f, 2000f);
            ground.transform.position = new Vector3(0f, -0.5f, 0f);
            Canvas = Make.Canvas("Canvas").transform;
            Ui = Make.Ui("GameUI", Canvas).AddComponent<GameUIManager>();
            Hud = Controller<GameCanvasUIController>(Ui, "Hud");
            PlayerCanvas = Controller<PlayerCanvasUIController>(Ui, "PlayerCanvas");
            Player = Make.Object("Player");

            BuildCore();
            BuildPlayer();
            BuildInventory();
            BuildCraft();
            BuildCreatures();
            BuildQuests();
            BuildShop();
            BuildWorld();
            BuildMenus();

            foreach (var pair in _children)
            {
                pair.Key.UIControllers = pair.Value.ToArray();
            }
        }

        static partial void BuildCore();

        static partial void BuildPlayer();

        static partial void BuildInventory();

        static partial void BuildCraft();

        static partial void BuildCreatures();

        static partial void BuildQuests();

        static partial void BuildShop();

        static partial void BuildWorld();

        static partial void BuildMenus();

        /// <summary>The scene's one object holding T, made on first use, so that parts share it.</summary>
        public static T Manager<T>() where T : Component
        {
            if (!_managers.TryGetValue(typeof(T), out var manager))
            {
                manager = Make.Component<T>(typeof(T).Name);
                _managers[typeof(T)] = manager;
            }
            return (T)manager;
        }

        /// <summary>A screen under its parent in the UI tree, listed in the parent's UIControllers.</summary>
        public static T Controller<T>(UIControllerParent parent, string name) where T : UIController
        {
            var controller = Make.Ui(name, parent.transform).AddComponent<T>();
            if (!_children.TryGetValue(parent, out var list))
            {
                _children[parent] = list = new List<UIController>();
            }
            list.Add(controller);
            return controller;
        }

        /// <summary>An installer that the scene context runs when the scene loads.</summary>
        public static T Installer<T>() where T : MonoInstaller
        {
            var installer = Context.gameObject.AddComponent<T>();
            Context.Installers.Add(installer);
            return installer;
        }

        /// <summary>The object's T, added unless it is there already (a required component may have brought it).</summary>
        private static T Part<T>(GameObject go) where T : Component
        {
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>A button as a list slot: its label is the slot's text.</summary>
        private static SimpleUISlot ButtonSlot(string name)
        {
            var button = Make.Button(name, null);
            var slot = button.gameObject.AddComponent<SimpleUISlot>();
            slot._button = button;
            Make.Set(slot, "_text", button.transform.Find("Text").GetComponent<Text>());
            return slot;
        }

        private static SpawnerUIModule Spawner(GameObject go, SimpleUISlot prefab)
        {
            var spawner = go.AddComponent<SpawnerUIModule>();
            Make.Set(spawner, "_prefab", prefab);
            return spawner;
        }

        /// <summary>A slider whose change hands the slider itself to the call, as the inspector wires these screens.</summary>
        private static Slider SelfSlider(string name, Transform parent, UnityAction<Slider> call, float min = 0f, float max = 1f)
        {
            var slider = Make.Slider(name, parent, min, max);
            slider.onValueChanged.AddPersistentListener(call, slider);
            return slider;
        }

        private static Toggle SelfToggle(string name, Transform parent, UnityAction<Toggle> call)
        {
            var toggle = Make.Toggle(name, parent);
            toggle.onValueChanged.AddPersistentListener(call, toggle);
            return toggle;
        }
    }
}
