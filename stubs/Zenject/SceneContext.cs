// Stand-in for Zenject's SceneContext: in Awake it runs the scene's installers and injects every script of its scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        private static readonly List<SceneContext> _awakened = new List<SceneContext>();

        [SerializeField]
        private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        [NonSerialized]
        private DiContainer _container;

        public List<MonoInstaller> Installers
        {
            get { return _monoInstallers; }
        }

        public DiContainer Container
        {
            get { return _container; }
        }

        /// <summary>The parent is the container of the latest live context in another scene (e.g. GameScene under QuestPanel).</summary>
        private void Awake()
        {
            var scene = gameObject.scene;
            var parent = _awakened.LastOrDefault(c => c != null && c.gameObject.scene != scene);
            _awakened.Add(this);
            _container = new DiContainer(parent?._container, scene);
            var scripts = scene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true)).ToList();
            foreach (var binding in scripts.OfType<ZenjectBinding>())
            {
                foreach (var component in binding.Components.Where(c => c != null))
                {
                    _container.BindInstance(component.GetType(), component);
                }
            }
            foreach (var installer in _monoInstallers.Where(i => i != null))
            {
                installer.Install(_container);
            }
            _container.ResolveNonLazy();
            foreach (var script in scripts.Where(s => s != this && !(s is MonoInstaller)))
            {
                _container.Inject(script);
            }
        }

        private void OnDestroy()
        {
            _awakened.Remove(this);
            _container?.DisposeAll();
        }
    }
}
