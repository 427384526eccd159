using GALMEZA.Plugins.Advertise.Common;
using UnityEngine;

namespace Host
{
    /// <summary>MenuScene: the main menu.</summary>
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
        }
    }
}
