/*
 * Shows the stamina bar panel only for a while after stamina changes, and flashes a tint image
 * when a stamina draw fails. UpdatePercents stamps the time of each change. PlayerUpdate, raised
 * by PlayerStats, hides the panel once cooldownTime seconds pass without a change. The flash is a
 * coroutine that sets the tint to _lowColor, then fades it back to the colour it had before.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Patterns;
using GALMEZA.Survival.Person;

namespace GALMEZA.Survival.UI
{
    public class StaminaUIController : MonoBehaviour
    {
        [SerializeField] private Image _fillImage;
        [SerializeField] private GameObject _panel;

        public Image tintImage;

#pragma warning disable CS0618
        /// <summary>
        /// Averages red and black per channel, giving (0.5, 0, 0, 1).
        /// </summary>
        public Color _lowColor = (Color.red + Color.black) / 2;
#pragma warning restore CS0618
        /// <summary>
        /// Handle of the running flash; non-null means a flash is in progress, and it is used both
        /// to block overlaps and to stop the flash on disable.
        /// </summary>
        private IEnumerator _drowFailIndication = null;
        private Color _tintColorBeforeFlash;

        /// <summary>
        /// Starting at float.MinValue keeps timer + cooldownTime far below Time.time, so the panel
        /// stays hidden until the first stamina change.
        /// </summary>
        private float timer = float.MinValue;
        private float cooldownTime = 3;
        public void UpdatePercents(float value)
        {
            timer = Time.time;
            if (_fillImage)
            {
                _fillImage.fillAmount = value;
            }
        }

        public void OnEnable()
        {
            PlayerStats.OnPlayerUpdate += PlayerUpdate;
            PlayerStaminaManager.OnStaminaPercentsChange += UpdatePercents;
            PlayerStaminaManager.OnStaminaDrowFailed += StartDrowFailIndication;
        }

        public void OnDisable()
        {
            PlayerStats.OnPlayerUpdate -= PlayerUpdate;
            PlayerStaminaManager.OnStaminaPercentsChange -= UpdatePercents;
            PlayerStaminaManager.OnStaminaDrowFailed -= StartDrowFailIndication;
            // A flash cut off by disabling would leave the tint at _lowColor, so the saved colour
            // is restored here.
            if (_drowFailIndication != null)
            {
                StopCoroutine(_drowFailIndication);
                _drowFailIndication = null;
                if (tintImage)
                    tintImage.color = _tintColorBeforeFlash;
            }
        }

        private void StartDrowFailIndication()
        {
            if (!tintImage)
                return;

            // Further failures are ignored while a flash runs; restarting would capture _lowColor
            // as the colour to return to.
            if (_drowFailIndication == null)
            {
                _drowFailIndication = DrowFailIndication();
                StartCoroutine(_drowFailIndication);
            }
        }

        private IEnumerator DrowFailIndication()
        {
            // Saved so both the fade and OnDisable can return the tint to it.
            _tintColorBeforeFlash = tintImage.color;
            tintImage.color = _lowColor;
            yield return tintImage.ColorFade(_tintColorBeforeFlash, 1);
            // Clearing the handle allows the next failure to flash again.
            _drowFailIndication = null;
        }

        public void PlayerUpdate() {
            // With a change at t = 10 and a cooldown of 3, the panel is shown at t = 12.9 and
            // hidden at t = 13.1.
            if (Time.time > timer+cooldownTime) {
                _panel.SetActive(false);
            } else {
                _panel.SetActive(true);
            }
        }
    }
}
