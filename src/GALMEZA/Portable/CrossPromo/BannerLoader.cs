/*
 * Only declares the static OnBannerLoaded event; the class has no other members.
 */
using UnityEngine;
using GALMEZA.Patterns;
using GALMEZA.Portable.Singletons;
using System;

namespace GALMEZA.Portable.CrossPromo
{
	public class BannerLoader : MonoBehaviour 
	{
		public static event Action OnBannerLoaded;
	}
}
