/*
 * JSON-mapped cross-promo banner list. Each banner can download its own image and keep the
 * resulting sprite for later displays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GALMEZA.Patterns;

namespace GALMEZA.Portable.CrossPromo
{
    [Serializable]
    public class BannerConfig
    {
		public Banner[] Banners;

		[Serializable]
		public class Banner
		{
			public string ImageURL;
			public string StoreURL;
			public float Chanse;
			public string[] SourceApplications;

			/// <summary>
			/// NonSerialized keeps JsonUtility from touching the sprite, so it stays null until
			/// LoadImage succeeds.
			/// </summary>
			[NonSerialized]
			public Sprite BannerSprite;
			public IEnumerator LoadImage(Action<Banner> callback = null)
			{
				// Progress is ignored and errors are only logged. The callback runs only on
				// success, after BannerSprite is set.
				yield return Base.WWWLoad(ImageURL, progress => {}, error => Debug.Log("Load Image Error .. " + error), (Texture2D texture) => {
					BannerSprite = texture.ToSprite();
					if (callback != null)
						callback(this);
				});
			}
		}
    }
}
