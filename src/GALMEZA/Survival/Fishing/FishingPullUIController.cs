/*
 * Pull panel of the fishing UI: each activation moves the rotating image to a random anchored
 * spot, and its button ends fishing as a success through FishingSystem.
 */
using GALMEZA.Portable.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.Fishing
{
    public class FishingPullUIController : UIController
    {
        [SerializeField] private Button _pullButton;
        [SerializeField] private RectTransform rotateImage;
        [SerializeField] private GameObject tip;
        /// <summary>
        /// x and y bound the random horizontal anchor; z and w bound the vertical one.
        /// </summary>
        [SerializeField] private Vector4 randomLimitsVector2;

        private System.Collections.IEnumerator _retip;

        public override void OnActivate(bool state)
        {
            if (!state)
                return;

            Randomize();
        }

        public void Pull()
        {
            SetTip(false);
            FishingSystem.Instance.EndFishing(true);
        }

        public void SetInteractable(bool state)
        {
            _pullButton.interactable = state;
        }

        public void SetTip(bool state)
        {
            tip.SetActive(state);
            // Whatever state is passed, a one-second coroutine is restarted that calls
            // SetTip(true), which restarts it again, so the tip is shown again a second after a
            // hide.
            if (_retip != null)
                StopCoroutine(_retip);
               _retip = Retip();
            StartCoroutine(_retip);
        }

        private System.Collections.IEnumerator Retip()
        {
            yield return new WaitForSeconds(1f);
            SetTip(true);
        }

        private void Randomize()
        {
            // Resets localPosition before the random anchor is set, so the random spot stays.
            rotateImage.localPosition = Vector3.zero;
            rotateImage.anchoredPosition = new Vector3(Random.Range(randomLimitsVector2.x, randomLimitsVector2.y), Random.Range(randomLimitsVector2.z, randomLimitsVector2.w));
        }
    }
}
