using GALMEZA.Portable.CrossPromo;

namespace Host
{
    /// <summary>Banner: the cross-promo banner; its config loader (BannerManager) is FirstScene's, loaded before the banner starts.</summary>
    public static class BannerScene
    {
        public static void Build()
        {
            var canvas = Make.Canvas("BannerCanvas").transform;
            var banner = Make.Ui("Banner", canvas).AddComponent<BannerUIController>();
            var open = Make.Button("Open", banner.transform, banner.BannerButton, "Get it on Google Play");
            Make.Set(banner, "_image", open.GetComponent<UnityEngine.UI.Image>());
            Make.Set(banner, "_closeButton", Make.Button("CloseButton", banner.transform, banner.CloseBanner, "Close").gameObject);
        }
    }
}
