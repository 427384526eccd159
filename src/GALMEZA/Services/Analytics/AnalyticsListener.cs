/*
 * Turns game, store, scene and loading events into DevToDev analytics calls. Every handler is
 * attached to a static event in OnEnable and detached in OnDisable. Each handler builds one small
 * parameter set and sends it under a fixed category.
 */
using UnityEngine;
using GALMEZA.Survival.Person.Level;
using GALMEZA.Survival.Person.Equip;
using GALMEZA.Survival.DataBase.GameClasses;
using UnityEngine.SceneManagement;
using GALMEZA.Survival.Statistic;
using GALMEZA.Services.Billings;
using GALMEZA.Survival.Boating.GlobalMap;
using GALMEZA.Localization;
using GALMEZA.Survival.AI.Tame;

namespace GALMEZA.Services.Analytics
{
	public class AnalyticsListener : MonoBehaviour 
	{
		string[] _screensList = new string[]{"GameScene", "MenuScene", "SceneLoader"}; 

		public void OnEnable()
		{
			PlayerLevelManager.OnLevelUp += ListenLevelUp;
			EquipController.OnRecordEquiped += ListenPlayerEquip;
			SceneManager.sceneLoaded += ListenLoadScenes;
			BalanceLoader.OnBalanceLoad += OnBalanceLoad;
			BundlesLoader.OnBundlesLoad += OnBundlesLoad;
			LocalizationManager.OnLocalizationChanged += OnLocalizationChanged;
			InAppListener.OnProductProcessed += ListenInAppProcessed;
			BillingManager.OnProductVerified += ListenProductVerified;
			PathManager.OnTravelFinished += ListenMapTravelFinished;
			SmartAITame.OnTameThis += ListenAnimalTame;

		}

		/// <summary>
		/// The events are static and outlive this object, so skipping the unsubscribe would keep
		/// calling into a destroyed listener.
		/// </summary>
		public void OnDisable()
		{
			BalanceLoader.OnBalanceLoad -= OnBalanceLoad;
			BundlesLoader.OnBundlesLoad -= OnBundlesLoad;
			PlayerLevelManager.OnLevelUp -= ListenLevelUp;
			EquipController.OnRecordEquiped -= ListenPlayerEquip;
			SceneManager.sceneLoaded -= ListenLoadScenes;
			InAppListener.OnProductProcessed -= ListenInAppProcessed;
			BillingManager.OnProductVerified -= ListenProductVerified;
			LocalizationManager.OnLocalizationChanged -= OnLocalizationChanged;
			PathManager.OnTravelFinished -= ListenMapTravelFinished;
			SmartAITame.OnTameThis -= ListenAnimalTame;
		}

		#region listeners

		void ListenLevelUp(float lvl)
		{
			// The float level is truncated: 5.0 reports level 5 and pulls the average experience
			// for level 4, the level just finished.
			int level = (int) lvl;
			DevToDev.Analytics.LevelUp(level);
			var evnt = new DevToDev.CustomEventParams();
			evnt.AddParam("AveragePerLevel", (double) GALMEZA.Patterns.Singleton<GameStatisticManager>.Instance.PlayerLevel.AverageLevelExperience(level - 1));
			evnt.AddParam("AveragePerSession", (double) GALMEZA.Patterns.Singleton<GameStatisticManager>.Instance.PlayerLevel.AverageSessionExperience());
			
			evnt.AddParam("LevelUp", level);	
			DevToDev.Analytics.CustomEvent("Player", evnt);
		}

		void ListenPlayerEquip(ItemRecord itemRecord, bool state, IEquipable arg3)
		{
			// Only equipping is reported; unequipping passes false and is dropped.
			if(!state)
				return;
			
			var evnt = new DevToDev.CustomEventParams();
			evnt.AddParam("Equip", itemRecord.Name);
			DevToDev.Analytics.CustomEvent("Player", evnt);
		}

		void OnBundlesLoad(string version)
		{
			// The version becomes the value of a "Bundles" parameter under the "Server" category.
			AnalyticsService.SendEvent("Server", "Bundles", version);
		}

		void OnBalanceLoad(string version)
		{
			AnalyticsService.SendEvent("Server", "Balance", version);
		}

		/// <summary>
		/// Fires for every scene load, additive loads included.
		/// </summary>
		void ListenLoadScenes(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			var evnt = new DevToDev.CustomEventParams();
			evnt.AddParam("Load", scene.name);
			DevToDev.Analytics.CustomEvent("Scene", evnt);
		}

		void OnLocalizationChanged(string locale)
		{
			var evnt = new DevToDev.CustomEventParams();
			evnt.AddParam("SetLanguage", locale);
			DevToDev.Analytics.CustomEvent("Language", evnt);
		}

		void ListenInAppProcessed(UM_PurchaseResult umPurchaseResult)
		{
			UM_InAppProduct inAppProduct = umPurchaseResult.product;

			var evnt = new DevToDev.CustomEventParams();
			evnt.AddParam("Payments", inAppProduct.DisplayName);
			evnt.AddParam("Cost", (double) inAppProduct.ActualPriceValue);
			DevToDev.Analytics.CustomEvent("Shop", evnt);
			// Besides the custom "Shop" event, records a real payment keyed by the store
			// transaction id in the product's own currency.
			DevToDev.Analytics.RealPayment(umPurchaseResult.TransactionId, inAppProduct.ActualPriceValue, inAppProduct.DisplayName, inAppProduct.CurrencyCode);
		}

		private void ListenProductVerified(GALMEZA.Billing.Verification.IPurchaseData purchaseData)
		{
		}

		void ListenMapTravelFinished(IslandInfo.IslandData islandInfo)
		{
			var evnt = new DevToDev.CustomEventParams();
			evnt.AddParam("TravelFinished", islandInfo.DisplayName);
			DevToDev.Analytics.CustomEvent("Map", evnt);
		}
		void ListenAnimalTame(SmartAITame obj)
		{
			var evnt = new DevToDev.CustomEventParams();
			// Reports the tamed animal by its entity's SourceName.
			evnt.AddParam("AnimalTamed", obj.Entity.SourceName);
			DevToDev.Analytics.CustomEvent("Game", evnt);
		}
		#endregion
	}
}
