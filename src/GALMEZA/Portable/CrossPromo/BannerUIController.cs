/*
 * Shows one random cross-promo banner when the panel starts. It hides the close button until the
 * image is ready, and hides itself when there is no banner. Tapping the banner opens its store
 * page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GALMEZA.Portable.UI;
using GALMEZA.Patterns;
using UnityEngine.UI;

namespace GALMEZA.Portable.CrossPromo
{
    public class BannerUIController : UIController
    {
        [SerializeField]
        GameObject _closeButton;
		[SerializeField]
		Image _image;

        BannerConfig.Banner _activeBanner;

        void Reset()
        {
            _image = GetComponentInChildren<Image>();
            // Runs when the component is added or reset in the editor. It expects a direct child
            // named CloseButton; without one, Find returns null and the .gameObject access throws.
            _closeButton = transform.Find("CloseButton").gameObject;
        }

        public void Start()
        {
            Init();

            // Asks for a banner only once. If the config has not finished loading, the result is
            // null and the panel hides itself.
            StartCoroutine(Show(BannerManager.Instance.GetBanner()));
        }

        void Init()
        {
            if (_closeButton)
                _closeButton.SetActive(false);
        }

        IEnumerator Show(BannerConfig.Banner banner)
        {
            _activeBanner = banner;

            if (banner == null)
            {
                this.SetActive(false);
                yield break;
            }

            // Sprites are cached on the banner object, so a repeat showing of the same banner
            // skips the download.
            if(banner.BannerSprite == null) 
                yield return banner.LoadImage();

            // If the download failed, BannerSprite is still null and the image is set to no
            // sprite.
            _image.sprite = banner.BannerSprite;

            if (_closeButton)
                _closeButton.SetActive(true);
        }

        public void ApplyBanner(BannerConfig.Banner banner)
        {}

		public void BannerButton()
		{
			if(_activeBanner != null)
			{
				// _activeBanner is null only when Show found no banner, so the panel closes
				// without opening anything.
				Application.OpenURL(_activeBanner.StoreURL);
			}

			this.SetActive(false);
        }

		public void CloseBanner()
		{
			this.SetActive(false);
		}
    }
}
