/*
 * Drives four stat bars (food, health, energy, water), each an Image fill with an optional
 * GraphicTint. Each update method takes a fraction for the fill and a low flag, and the tint
 * flashes only when the stat is low and falling. OnPlayerStart asks PlayerStats to push its
 * current values into these methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Person.UI
{
    public class PlayerStatsUIController : MonoBehaviour
    {
        [SerializeField] private Image _foodImage;
        [SerializeField] GraphicTint _foodTint;

		[SerializeField] private Image _healthImage;
        [SerializeField] GraphicTint _healthTint;

		[SerializeField] private Image _energyImage;
        [SerializeField] GraphicTint _energyTint;

		[SerializeField] private Image _waterImage;
        [SerializeField] GraphicTint _waterTint;

		/// <summary>
		/// Asks PlayerStats to push its current values so the bars match the player at start.
		/// </summary>
		public void OnPlayerStart()
		{
			PlayerStats.Instance.UpdateUI();
		}

		public void UpdateHealth(float precents, bool isLow)
        {
            // The new value is compared with the fill before it is overwritten, which is how a
            // drop is detected; with fill 0.3 and low set, 0.25 flashes the tint but 0.35 does
            // not. Assigning first would make the check always fail.
            if (isLow && precents < _healthImage.fillAmount && _healthTint)
                _healthTint.Call();
    

			_healthImage.fillAmount = precents;
        }

        public void UpdateEnergy(float precents, bool isLow)
        {
            // Same drop check as health: the tint fires only when low and below the shown fill.
            if (isLow && precents < _energyImage.fillAmount && _energyTint)
                _energyTint.Call();


            _energyImage.fillAmount = precents;
        }

        public void UpdateThirst(float precents, bool isLow)
        {
            // Same drop check for water.
            if (isLow && precents < _waterImage.fillAmount && _waterTint)
                _waterTint.Call();
		

            _waterImage.fillAmount = precents;
        }

        public void UpdateHunger(float precents, bool isLow)
        {
            // Same drop check for food.
            if (isLow && precents < _foodImage.fillAmount && _foodTint)
                _foodTint.Call();
			

            _foodImage.fillAmount = precents;
        }

		public void CallInfo()
		{
		}
	}
}
