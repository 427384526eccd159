/*
 * Unity Ads backend for AdvertisementManager. Start initializes the SDK with ProjectId unless ads
 * are disabled. RequestAdvertise maps an ad type to a placement and shows it. For rewarded videos
 * it attaches HandleShowResult, which runs the callback stored by SetRewardCallback once the video
 * finishes.
 */
using System;
using GALMEZA.Plugins.Advertise.Common;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdvertiseManager : AdvertisementManager
{
	public const string ProjectId = "YOUR_UNITY_ADS_GAME_ID";
	
	private const string VideoPlacementsId = "video";
	private const string RewardedVideoPlacementsId = "rewardedVideo";

	/// <summary>
	/// Static, so one pending reward is shared across instances; a later SetRewardCallback replaces
	/// an earlier one.
	/// </summary>
	private static event Action RewardCallback;
	
	#region MonoBehaviour

	private void Start()
	{
		Initialize();
	}

	#endregion
	
	internal override void Initialize()
	{
		if (IsAdsDisabled)
		{
			return;
		}
		
		Advertisement.Initialize(ProjectId);
	}	

	public override void RequestAdvertise(AdvertiseTypes type)
	{
		if (IsAdsDisabled)
		{
			return;
		}
		
		// NONE and the banner types return without showing; the interstitial and other types use
		// the "video" placement with no options.
		ShowOptions optionsPlacementOnly = null;
		var placementId = VideoPlacementsId;
		switch (type)
		{
			case AdvertiseTypes.NONE:
				return;
			case AdvertiseTypes.INTERSTITIAL:
				Debug.LogWarning($"AdvertiseTypes {type} Unsupported by Unity Ads");
				break;
			case AdvertiseTypes.BANNER:
				Debug.LogWarning($"AdvertiseTypes {type} Unsupported by Unity Ads");
				return;
			case AdvertiseTypes.BANNER_BOTTOM:
				Debug.LogWarning($"AdvertiseTypes {type} Unsupported by Unity Ads");
				return;
			case AdvertiseTypes.BANNER_TOP:
				Debug.LogWarning($"AdvertiseTypes {type} Unsupported by Unity Ads");
				return;
			case AdvertiseTypes.REWARDED_VIDEO:
				// Only rewarded videos get options, so only they report results and can grant a
				// reward.
				optionsPlacementOnly = new ShowOptions();
				optionsPlacementOnly.resultCallback += HandleShowResult;
				placementId = RewardedVideoPlacementsId;
				break;
			default:
				Debug.LogWarning($"AdvertiseTypes {type} Unsupported!");
				break;
		}
		
		Advertisement.Show(placementId, optionsPlacementOnly);
	}

	private void HandleShowResult(ShowResult result)
	{
		Debug.LogWarning($"[AdvertiseManager] HandleShowResult {result}");
		switch (result)
		{
			case ShowResult.Failed:
				break;
			
			case ShowResult.Skipped:
				break;
			
			case ShowResult.Finished:
				if (RewardCallback != null) RewardCallback();
				else Debug.LogWarning("[AdvertiseManager] Reward Callback is null;");
				// Cleared after a finished view so one view grants one reward; failed or skipped
				// views keep it for the next show.
				RewardCallback = null;
				break;
		}
	}


	public override void SetRewardCallback(Action onSucceed)
	{
		RewardCallback = onSucceed;
	}
}
