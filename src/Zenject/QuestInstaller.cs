/*
 * Zenject installer for the quest system. It binds the quest data controller, the two config paths
 * and the data service, then the quest and reward builders and, when enabled, the save observer.
 * QuestTracker and QuestGameManager are bound as single components on new game objects, along with
 * the observer factory. Finally it loads the quest UI scene additively when _loadUIScene is set.
 */
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.QuestSystem.Data;
using GALMEZA.Survival.QuestSystem.Observers;
using GALMEZA.Survival.QuestSystem.Rewards;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Zenject
{
    public class QuestInstaller : MonoInstaller<QuestInstaller>
    {
        private const string UI_SCENE_NAME = "QuestPanel";

        [SerializeField]
        private string _resourcePath = "Quests/TempConfig";
        [SerializeField]
        private string _giversPath = "Quests/QuestGivers";
        [SerializeField]
        private bool _loadUIScene = true;
        [SerializeField]
        private bool _installSaves = true;
        
        public override void InstallBindings()
        {
            InstallDataService();
            InstallBuilders();

            if (_installSaves)
            {
                InstallSaveObservers();
            }

            // NonLazy creates these when the container is built, not on first request.
            Container.Bind<QuestTracker>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<QuestGameManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

            Container.Bind<ObserverFactory>().AsSingle().NonLazy();

            if (_loadUIScene)
            {
                // The scene is loaded by name, so it must be in the build settings. Additive mode
                // keeps the current scene loaded.
                SceneManager.LoadScene(UI_SCENE_NAME, LoadSceneMode.Additive);
            }
        }

        private void InstallDataService()
        {
            Container
                .Bind<QuestDataController>().FromNewComponentOnNewGameObject()
                .UnderTransform(transform)
                .AsSingle().NonLazy();

            Container
                .Bind<string>().FromInstance(_resourcePath).AsSingle();

            Container
                .Bind<string>().FromInstance(_giversPath);

            
            Container
                .Bind<IDataService>().To<DummyDataService>().AsSingle().NonLazy();
        }

        private void InstallBuilders()
        {
            Container.Bind<QuestBuilder>().AsSingle();
            Container.Bind<RewardParser>().AsSingle();
        }

        private void InstallSaveObservers()
        {
            Container.Bind<SaveSystem.Observers.QuestObserver>().AsSingle().NonLazy();
            
            // Binding the observer again as IDisposable lets the container dispose it when the
            // context is torn down.
            Container
                .Bind<System.IDisposable>()
                .To<SaveSystem.Observers.QuestObserver>().AsSingle().NonLazy();
        }
    }
}
