using GALMEZA.Plugins.Advertise.Common;
using GALMEZA.Reusable;
using GALMEZA.Services.DailyBonus;

namespace Host
{
    /// <summary>MenuScene: the main menu, the gender and name choice, the FPS counter, the daily bonus check, the ads and the cross-promo banner.</summary>
    public static class MenuScene
    {
        public static void Build()
        {
            var canvas = Make.Canvas("Canvas").transform;
            var menu = Make.Ui("MainMenu", canvas).AddComponent<MainMenuUIController>();
            var advertise = menu.gameObject.AddComponent<AdvertiseCaller>();
            Make.Set(advertise, "_avalible", new[] { AdvertiseTypes.INTERSTITIAL });
            Make.Set(menu, "_advertise", advertise);
            Make.Button("Play", menu.transform, menu.Play);

            var gender = Make.Ui("Gender", canvas).AddComponent<GenderChooseUIContoller>();
            gender.Panel = Make.Ui("Panel", gender.transform);
            Make.Button("Male", gender.Panel.transform).onClick.AddPersistentListener<int>(gender.SetGender, (int)Gender.Male);
            Make.Button("Female", gender.Panel.transform).onClick.AddPersistentListener<int>(gender.SetGender, (int)Gender.Female);

            var names = Make.Ui("PlayerName", canvas).AddComponent<PlayerNameManager>();
            names.InputField = Make.InputField("Field", names.transform);
            names.InputField.onEndEdit.AddPersistentListener<UnityEngine.UI.InputField>(names.Check, names.InputField);

            var fps = Make.Text("Fps", canvas).gameObject.AddComponent<FramesCounterUIController>();
            fps.display = fps.GetComponent<UnityEngine.UI.Text>();

            // The counters' manager stands after the canvas, so that the counter text, unloaded first, still finds it.
            Make.Component<FramesCounterManager>("FramesCounterManager");
            Make.Component<DailyBonusController>("DailyBonusController");
            GameScene.BuildAdvertise();
            // The cross-promo banner shows over the menu.
            BannerScene.Build();
        }
    }
}
