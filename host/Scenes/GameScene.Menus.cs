/*
 * Builds the settings screen and the admin panel, wiring each slider, toggle and button straight
 * to a method on its controller. Both are created under Ui, and the admin panel gets three child
 * controllers nested under it for the game, Google Play and building tabs. The admin panel is
 * opened by a button placed on the HUD and closed by its own Close button.
 */
using GALMEZA.Survival.Build.Admin;
using GALMEZA.Survival.UI.RateUs;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// GameScene's menus: the settings screen (opened from the pause screen), and the admin and cheat panel with its
    /// tabs (game, Google Play, building), opened from the HUD.
    /// </summary>
    public static partial class GameScene
    {
        static partial void BuildMenus()
        {
            var settings = Controller<SettingsUIController>(Ui, "Settings");
            Make.Set(settings, "soundToggle", SelfToggle("Sound", settings.transform, settings.SetSound));
            Make.Set(settings, "sensitivitySlider", SelfSlider("Sensitivity", settings.transform, settings.SetSensitivity));
            // Graphics runs from 0 to 5 in whole steps, so the slider gives six levels.
            var quality = SelfSlider("Graphics", settings.transform, settings.SetGraphicLevel, 0f, 5f);
            quality.wholeNumbers = true;
            Make.Set(settings, "graphicsQualitySlider", quality);
            // The AutoResolution toggle is not kept by the controller; its starting state is read
            // once from ResolutionManager.IsAutoEnabled when this runs.
            SelfToggle("AutoResolution", settings.transform, settings.SetAutOResolution).isOn = ResolutionManager.IsAutoEnabled;
            Make.Button("Defaults", settings.transform, settings.SetDefaults);
            Make.Button("RateUs", settings.transform, settings.gameObject.AddComponent<RateUsUIListener>().Show);
            Make.Button("Play", settings.transform, settings.Play);
            // ResolutionManager is created after its static IsAutoEnabled has already been read
            // above.
            Manager<ResolutionManager>();

            var admin = Controller<AdminPanelUIContoller>(Ui, "Admin");
            admin._root = Make.Ui("Tabs", admin.transform).transform;
            // Tabs go under the Tabs root, each built from the one asset that ButtonSlot makes.
            admin._slotPrefab = Engine.CreateAsset(() => ButtonSlot("Tab"));
            SelfSlider("Time", admin.transform, admin.SetTime);
            // The admin ShaderLod runs from 100 to 300, while the game tab's runs from 0 to 300;
            // Resolution passes only 0.5 as its first bound.
            SelfSlider("ShaderLod", admin.transform, admin.SetShaderLod, 100f, 300f);
            SelfSlider("Resolution", admin.transform, admin.SetResolution, 0.5f);
            Make.Button("Connect", admin.transform, admin.Connect);
            Make.Button("Accounts", admin.transform, admin.LoadAvalible);
            Make.Button("Friends", admin.transform, admin.OpenGoogleSocial);
            Make.Button("ConnectShop", admin.transform, admin.ConnectShop);
            Make.Button("ClearSaves", admin.transform, admin.ClearSaves);
            // Close and Admin call the same SetActive with false and true; the Admin button lives
            // on the HUD, outside the panel it opens.
            Make.Button("Close", admin.transform).onClick.AddPersistentListener<bool>(admin.SetActive, false);
            Make.Button("Admin", Hud.transform).onClick.AddPersistentListener<bool>(admin.SetActive, true);

            var game = Controller<GameAdminUIController>(admin, "Game");
            SelfToggle("Fog", game.transform, game.SetFog);
            SelfSlider("DayTime", game.transform, game.SetGameTime);
            SelfSlider("ShaderLod", game.transform, game.SetShaderLod, 0f, 300f);
            // Frame rate is bound from 5 to 60.
            SelfSlider("FrameRate", game.transform, game.SetTargetFrameRate, 5f, 60f);
            SelfToggle("Fly", game.transform, game.SetFly);
            SelfToggle("Immortal", game.transform, game.SetImmortal);

            var play = Controller<AdminGooglePlayUIController>(admin, "GooglePlay");
            Make.Button("Connect", play.transform, play.Connect);
            Make.Button("Disconnect", play.transform, play.Disconnect);
            Make.Button("SignOut", play.transform, play.SignOut);
            // The cloud save controller sits on the Google Play tab's object, so its Save, Load
            // and Saves buttons belong to that tab.
            var cloud = play.gameObject.AddComponent<GoogleCloudAdminUIController>();
            Make.Button("Save", play.transform, cloud.Save);
            Make.Button("Load", play.transform, cloud.Load);
            Make.Button("Saves", play.transform, cloud.OpenUI);

            var building = Controller<BuildingAdminUIController>(admin, "Building");
            building.currentObjectID = Make.Text("Object", building.transform);
            Make.Button("Cancel", building.transform, building.Cansel);
            Make.Button("Accept", building.transform, building.Accept);
        }
    }
}
