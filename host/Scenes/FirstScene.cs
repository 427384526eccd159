/*
 * Builds the start scene in code. A content-manager root that outlives scene loads holds the
 * services, the loaders and the scene loader, while a canvas holds the download-status,
 * slot-choice, consent and bundle-retry panels. Both loaders, the login manager and the bundle
 * panel all report to the one UpdateData controller. The ProjectManager sits outside the kept root
 * and is handed the chooser, consent panel, loaders and bundle panel only at the end, once each of
 * them exists.
 */
using GALMEZA.Plugins.Splunk;
using GALMEZA.Portable.CrossPromo;
using GALMEZA.Portable.UI;
using GALMEZA.Portable.UI.Modules;
using GALMEZA.Reusable.SceneLoader;
using GALMEZA.Services.Analytics;
using GALMEZA.Survival.UI.RateUs;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// FirstScene: the content manager - save slots, balance and bundle downloads, the banner's config, analytics -
    /// and the privacy consent.
    /// </summary>
    public static class FirstScene
    {
        public static void Build(bool withLicence)
        {
            // The licence object is made only when withLicence is true, and then as its own root
            // object rather than under the kept manager.
            if (withLicence)
            {
                Make.Component<ApplicationLicence>("ApplicationLicence");
            }
            // The content manager's loaders serve every later scene (bundle scenes load through BundlesLoader),
            // so their root is kept across scene loads.
            var manager = Make.Object("ContentManager");
            // Marking the root keeps every child added below it, so these services, the loaders
            // and the SceneLoader all outlive this scene.
            Object.DontDestroyOnLoad(manager);
            Make.Component<ServerManager>("ServerManager", manager.transform);
            Make.Component<SplunkController>("SplunkController", manager.transform);
            SaveServices.AddTo(manager.transform);
            // Settings apply from the start (settings.xml), and the rate-us gate hears every later scene load.
            Make.Component<SettingsController>("SettingsController", manager.transform);
            Make.Component<RateUsManager>("RateUsManager", manager.transform);
            Make.Component<BannerManager>("BannerManager", manager.transform);
            // Analytics hear the session from the downloads on.
            Make.Component<AnalyticsService>("AnalyticsService", manager.transform).gameObject.AddComponent<AnalyticsListener>();
            // The startup sequence starts before the consent panel, which then decides for itself whether it shows.
            var project = Make.Component<ProjectManager>("ProjectManager");
            // Everything on this canvas belongs to FirstScene alone; only the loading screen
            // further down is parented to the kept root instead.
            var canvas = Make.Canvas("Canvas").transform;

            var update = Make.Ui("UpdateData", canvas).AddComponent<UpdateDataUIController>();
            Make.Set(update, "_title", Make.Text("Title", update.transform));
            Make.Set(update, "_message", Make.Text("Message", update.transform));
            Make.Set(update, "_errorMessage", Make.Text("Error", update.transform));
            Make.Set(update, "_sizeText", Make.Text("Size", update.transform));
            Make.Set(update, "_progress", Make.Image("Progress", update.transform));
            Make.Set(update, "_offlineState", Make.Ui("Offline", update.transform));

            var chooser = Make.Ui("ServerChoose", canvas).AddComponent<ServerChooseUIController>();
            chooser.panel = chooser.gameObject;
            // Three save slots: button i registers SelectServer with i + 1, so Slot1 sends 1 and
            // Slot3 sends 3, never 0.
            chooser.GameButtons = new GameButton[3];
            for (int i = 0; i < chooser.GameButtons.Length; i++)
            {
                var button = Make.Button("Slot" + (i + 1), chooser.transform);
                button.onClick.AddPersistentListener<int>(chooser.SelectServer, i + 1);
                chooser.GameButtons[i] = button.gameObject.AddComponent<GameButton>();
                Make.Set(chooser.GameButtons[i], "_active", Make.Ui("Selected", button.transform));
                var description = button.gameObject.AddComponent<DescriptionUIModule>();
                Make.Set(description, "_description", Make.Text("SaveTime", button.transform));
            }
            // The slot buttons form a group, so that the chosen one is the highlighted one.
            chooser.gameObject.AddComponent<GameButtonGroup>().Init(chooser.GameButtons);
            Make.Button("Connect", chooser.transform, chooser.Connect);

            // The Read toggle and Close button are set as fields with no listener added here, so
            // the controller handles them itself.
            var privacy = Make.Ui("PrivacyPolicy", canvas).AddComponent<PrivacyPolicyUIController>();
            privacy.ReadToggle = Make.Toggle("Read", privacy.transform);
            privacy.CloseButton = Make.Button("Close", privacy.transform);

            var bundles = Make.Ui("BundleManager", canvas).AddComponent<BundleManagerUIController>();
            // The bundle panel reuses the UpdateData controller that the loaders write to, so its
            // retry state and the download status share one set of texts.
            bundles.UiController = update;
            bundles.retryButton = Make.Button("Retry", bundles.transform, bundles.Retry);

            // Both loaders hang under the kept root, so they survive into later scenes, while
            // their UI reference points at the canvas panel of this scene.
            var balanceLoader = Make.Component<BalanceLoader>("BalanceLoader", manager.transform);
            Make.Set(balanceLoader, "_uiController", update);
            var bundlesLoader = Make.Component<BundlesLoader>("BundlesLoader", manager.transform);
            Make.Set(bundlesLoader, "_uiController", update);
            Make.Set(Make.Component<LoginManager>("LoginManager", manager.transform), "_uiController", update);

            Make.Component<SceneLoader>("SceneLoader", manager.transform);
            // The loading screen hangs under the kept root, not the canvas, so it stays up while
            // the next scene loads; its panel starts switched off.
            var loading = Make.Ui("Loading", manager.transform).AddComponent<SceneLoaderUIController>();
            var panel = Make.Ui("Panel", loading.transform);
            Make.Set(loading, "_panel", panel);
            Make.Set(loading, "_progress", Make.Image("Progress", panel.transform));
            Make.Text("Text", panel.transform, "Loading...");
            panel.SetActive(false);

            // Wired last because each of these fields needs an object made above; unlike most
            // parts, they are set directly rather than through Make.Set.
            project._controller1 = chooser;
            project._privacyController = privacy;
            project._loader1 = balanceLoader;
            project._loader2 = bundlesLoader;
            project._UiController = bundles;
        }
    }
}
