/*
 * Maps each scene name to the static method that builds that scene, through
 * SceneManager.RegisterBuilder. The licence flag reaches only the first scene and the quiz scene,
 * which capture it in their lambdas. The main menu, game scene, global map and cutscene register
 * with inBuildSettings: false. The others, including the islands, use the default.
 */
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>One builder for each scene name that the code loads.</summary>
    public static class SceneBuilders
    {
        public static void Register(bool withLicence)
        {
            // withLicence is read when the scene is built, not when it is registered, because the
            // lambda captures it.
            SceneManager.RegisterBuilder(Scenes.CONTENT_MANAGER, () => FirstScene.Build(withLicence));
            SceneManager.RegisterBuilder(QuizScene.Name, () => QuizScene.Build(withLicence));
            SceneManager.RegisterBuilder(QuestPanel.Name, QuestPanel.Build);
            SceneManager.RegisterBuilder(Scenes.HELPER_INTERFACE, HelperInterface.Build);
            SceneManager.RegisterBuilder(QuestTest.Name, QuestTest.Build);
            SceneManager.RegisterBuilder(Scenes.BANNER_SCENE, BannerScene.Build);
            SceneManager.RegisterBuilder(Scenes.ERROR_DIALOG, ErrorScene.Build);
            SceneManager.RegisterBuilder(Scenes.DAILY_BONUS, DailyBonus.Build);
            SceneManager.RegisterBuilder(Scenes.RATE_US, RateUsWindow.Build);
            SceneManager.RegisterBuilder(GoogleFriends.Name, GoogleFriends.Build);
            // The scenes that BundlesConfig.PossibleScenes maps to the "gamecore" bundle are not in the build settings.
            SceneManager.RegisterBuilder(Scenes.MAIN_MENU, MenuScene.Build, inBuildSettings: false);
            SceneManager.RegisterBuilder(Scenes.GAME_SCENE, GameScene.Build, inBuildSettings: false);
            SceneManager.RegisterBuilder(Scenes.GLOBAL_MAP, WorldScenes.GlobalMap, inBuildSettings: false);
            SceneManager.RegisterBuilder(Scenes.CUTSCENE, WorldScenes.NewGameCutscene, inBuildSettings: false);
            // The three islands share WorldScenes.Island. Each lambda passes its own scene name,
            // so one builder serves all three.
            SceneManager.RegisterBuilder("Island_Palm", () => WorldScenes.Island("Island_Palm"));
            SceneManager.RegisterBuilder("Island_Reef", () => WorldScenes.Island("Island_Reef"));
            SceneManager.RegisterBuilder("Island_Rock", () => WorldScenes.Island("Island_Rock"));
        }
    }
}
