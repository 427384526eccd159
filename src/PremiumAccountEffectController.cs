/*
 * Reapplies the premium account effect after a save is loaded. On each SaveController.OnLoad, it
 * checks for a shop history entry with ShopId 1001 or a stored experience rate above 1. If either
 * is found, it applies _effect to the PlayerLevelManager object. A rate above 1 is deleted once
 * detected, so that condition holds only until the key is gone.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.Scriptable.Powerups;
using GALMEZA.Survival.Person.Level;
using GALMEZA.Survival.Shop;
using System.Linq;
using UnityEngine;
using GALMEZA.Survival.SaveLoadModule;
using GALMEZA.Survival.DataBase;

public class PremiumAccountEffectController : SingletonMonoBehaviour<PremiumAccountEffectController>
{
	[SerializeField]
	private PremiumAccountEffect _effect;

	public const string ExperienceBonusKey = "emit_pxe_ylyad";

	public AutoSavingTimePlayerPrefs Time;

    public const string EXPERIENCE_RATE_KEY = "EXPERIENCE_RATE_KEY";
		
	private void OnEnable()
	{
		SaveController.OnLoad += Load;
	}

	private void OnDisable()
	{
		SaveController.OnLoad -= Load;
	}
	private void Load(int i)
	{
		OnPlayerStart();
	}
	private void OnPlayerStart()
	{
        // Check if experience rate is more then 1
        var isWrongExperience = SafePlayerPrefs.GetFloat(EXPERIENCE_RATE_KEY, 1.0f) > 1.0f;
        if(isWrongExperience)
        {
            SafePlayerPrefs.DeleteKey(EXPERIENCE_RATE_KEY);
        }

        var isBought = DataBaseManager.GameDataBase.Table<ShopHistoryData>().FirstOrDefault(x => x.ShopId == 1001) != null;
        // A rate above 1 grants the effect even when no purchase is recorded.
        isBought |= isWrongExperience ;
        if (isBought)
        {
            AddEffect();
        }
	}

    [ContextMenu("Add Effect")]
    public void AddEffect()
    {
        // Repeated loads do not stack. The base ApplyTo reverts first, which removes the earlier
        // subscription, and the manager ignores the duplicate.
        _effect.ApplyTo(PlayerLevelManager.Instance.gameObject);
    }
}
