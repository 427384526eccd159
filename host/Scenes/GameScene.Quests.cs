using GALMEZA.Survival.HelperSystem;
using GALMEZA.Survival.QuestSystem;
using GALMEZA.Survival.Tips;
using GALMEZA.Survival.UI.Helper;
using GALMEZA.Survival.UI.Quest;
using UnityEngine.UI;
using Zenject;

namespace Host
{
    /// <summary>GameScene's quests, tutorial hints and tips: the installers, the HUD's quest button, the helper, the tips panel.</summary>
    public static partial class GameScene
    {
        static partial void BuildQuests()
        {
            Make.Set(Installer<GameSceneInstaller>(), "_installSave", true);
            Installer<QuestInstaller>();
            Manager<QuestPlayerStatsChecker>();
            var reporter = Manager<QuestUIReporter>();

            var quests = Make.Button("Quests", Hud.transform);
            quests.onClick.AddPersistentListener(quests.gameObject.AddComponent<QuestButton>().BtnShowUI);
            var notification = quests.gameObject.AddComponent<QuestUINotification>();
            var marker = Make.Image("New", quests.transform);
            marker.enabled = false;
            Make.Set(notification, "_newInfoImage", marker);
            quests.onClick.AddPersistentListener(notification.HideBtn);
            quests.onClick.AddPersistentListener<string>(reporter.ReportUIEvent, "Quests");
            // Opening a menu from the HUD reports it to the quests, as "OpenMenu" with the menu's name.
            var hudMenu = Hud.GetComponentInChildren<HudMenuUIContoller>(true);
            foreach (var button in hudMenu.GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddPersistentListener<string>(reporter.ReportUIEvent, button.name);
            }
            // The HUD menu opens and closes from the HUD; open, it is the HUD that the goal and stats hints wait for.
            Make.Button("Menu", Hud.transform).onClick.AddPersistentListener<bool>(hudMenu.SetActive, true);
            Make.Button("Close", hudMenu.transform).onClick.AddPersistentListener<bool>(hudMenu.SetActive, false);

            Manager<HelperController>().gameObject.AddComponent<HelperEventListener>();
            // Opening the game menu is a tutorial event.
            var gameMenu = hudMenu.transform.Find("Inventory").gameObject.AddComponent<HelperUIReporter>();
            gameMenu._registerEvents = new[] { HelperEventType.OpenGameMenu };
            gameMenu._unregisterEvents = new HelperEventType[0];
            gameMenu.GetComponent<Button>().onClick.AddPersistentListener(gameMenu.Call);

            var tips = Make.Ui("Tips", Canvas).AddComponent<TipsUIController>();
            var panel = Make.Image("Panel", tips.transform);
            Make.Set(tips, "_panel", panel.gameObject);
            Make.Set(tips, "_background", panel);
            Make.Set(tips, "_tipText", Make.Text("Text", panel.transform));
            Manager<TipsManager>().UIContoller = tips;
        }
    }
}
