/*
 * Shows the player's level as text, a progress fill for the fraction toward the next level, and an
 * optional bonus fill for experience held by an active ExperienceBonusEffect. While enabled it
 * listens to SaveController.OnLoadFinished and PlayerLevelManager.OnLevelUpdate. Refreshes are
 * requested through PlayerLevelManager.Instance.UpdateUI, and level values arrive in UpdateValue
 * through OnLevelUpdate.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Reusable.Scriptable.Powerups;
using GALMEZA.Survival.SaveLoadModule;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Person.Level.UI
{
	public class PlayerLevelUIController : MonoBehaviour
	{
		[SerializeField] 
		private Image _fillImage;
        [SerializeField]
        private Image _bonusImage;
        [SerializeField]
        private Text _levelText;

		public const string LEVEL_LOCALIZATION_KEY = "LVL";
		public const string LEVEL_FORMAT = "{0} " + LEVEL_LOCALIZATION_KEY;
        private void OnEnable()
        {
			SaveController.OnLoadFinished += UpdateInterface;
            PlayerLevelManager.OnLevelUpdate += UpdateValue;
			// The manager may not exist yet when this enables, so the call is skipped then; the
			// load-finished handler asks for a refresh later.
			if(PlayerLevelManager.Instance)
				PlayerLevelManager.Instance.UpdateUI();
        }
        private void OnDisable()
        {
			SaveController.OnLoadFinished -= UpdateInterface;
            PlayerLevelManager.OnLevelUpdate -= UpdateValue;
        }

		public void UpdateInterface() {
			PlayerLevelManager.Instance.UpdateUI();
		}

        /// <summary>
        /// value is a fractional level: the integer part is the level number and the fraction is
        /// progress, so 4.25 shows "4 LVL" with a 0.25 fill.
        /// </summary>
        public void UpdateValue(float value)
        {
            if(_bonusImage)
            {
				ExperienceBonusEffect effect = GameEffectsManager.Instance.GetEffect(x =>  x is ExperienceBonusEffect) as ExperienceBonusEffect;
				if (effect != null)
				{
					// Level as it would be with the bonus experience added to the current
					// experience.
					var level = PlayerLevelManager.Instance.GetLevel(PlayerLevelManager.Instance.Experience + effect.Data.LastExperience);
					if(_bonusImage)
						_bonusImage.fillAmount =  ((int)level - (int)value) + level%1f;
				}
				else
					_bonusImage.fillAmount = 0;

			}
			if (_levelText)
				_levelText.text = string.Format(LEVEL_FORMAT, (int)value);
            if (_fillImage)
                _fillImage.fillAmount = value % 1;
		}
	}
}
