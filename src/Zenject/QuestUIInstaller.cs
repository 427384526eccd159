/*
 * Binds the pool that QuestUIController spawns list rows from. Ten QuestUIView instances are
 * created up front, each from a new copy of the prototype prefab.
 */
using GALMEZA.Survival.UI.Quest;
using UnityEngine;
using Zenject;

namespace Zenject
{
    public class QuestUIInstaller : MonoInstaller<QuestUIInstaller>
    {
        [SerializeField] private GameObject _questViewPrototype;

        public override void InstallBindings()
        {
            Container.BindMemoryPool<QuestUIView, QuestUIController.Pool>()
                .WithInitialSize(10)
                .FromComponentInNewPrefab(_questViewPrototype);
        }
    }
}
