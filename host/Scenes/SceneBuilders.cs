using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>One builder for each scene name that the code loads.</summary>
    public static class SceneBuilders
    {
        public static void Register(bool withLicence)
        {
            SceneManager.RegisterBuilder(Scenes.CONTENT_MANAGER, () => FirstScene.Build(withLicence));
            SceneManager.RegisterBuilder(QuizScene.Name, () => QuizScene.Build(withLicence));
            // The scenes that BundlesConfig.PossibleScenes maps to the "gamecore" bundle are not in the build settings.
            SceneManager.RegisterBuilder(Scenes.MAIN_MENU, MenuScene.Build, inBuildSettings: false);
            SceneManager.RegisterBuilder(Scenes.GAME_SCENE, GameScene.Build, inBuildSettings: false);
        }
    }
}
