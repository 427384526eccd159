/*
 * Shows the current boat's durability on a slider and the player's energy as current/max text.
 * OnEnable hides the panel when there is no boat controller and seeds the slider. Update then
 * refreshes both values every frame while their singletons exist.
 */
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.Person;

namespace GALMEZA.Survival.Boating.UI
{
    public class BoatDurabilityUIController : MonoBehaviour
    {
        public GameObject panel;
        public Slider slider;
        public Text _energyText;

        public const string ENERGY_TEXT_FOTMAT = "{0}/{1}";

        public void OnEnable()
        {
            if (!BoatManager.Instance)
                return;

            var boatController = BoatManager.Instance.boatController;

            // Unity's object-to-bool test hides the panel when the boat controller is missing or
            // destroyed.
            panel.SetActive(boatController);

            if (boatController)
            {
                slider.value = boatController._durability.Percents;
            }
        }

        private void Update()
        {
            if (BoatManager.Instance && BoatManager.Instance.boatController)
            {
                slider.value = BoatManager.Instance.boatController._durability.Percents;
            }
            if (PlayerStats.Instance)
            {
                // "0." rounds current energy to a whole number, so 37.6 shows 38. "####" drops the
                // fraction of the max and prints an empty string for zero.
                _energyText.text = string.Format(ENERGY_TEXT_FOTMAT, 
                    PlayerStats.Instance.Energy.CurrentValue.ToString("0."),
                    PlayerStats.Instance.Energy.MaxValue.ToString("####"));
            }
        }
    }
}
