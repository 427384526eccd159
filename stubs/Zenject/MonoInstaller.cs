// Stand-in for Zenject's MonoInstaller: a scene component whose InstallBindings fills the scene context's container.
using System;
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        [NonSerialized]
        private DiContainer _container;

        protected DiContainer Container
        {
            get { return _container; }
        }

        internal void Install(DiContainer container)
        {
            _container = container;
            InstallBindings();
        }

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }
}
