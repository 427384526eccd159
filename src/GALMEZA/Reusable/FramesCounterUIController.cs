/*
 * Displays the FPS from a shared counter in a Text. It subscribes while enabled and unsubscribes
 * when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Reusable
{
    [RequireComponent(typeof(Text))]
    public class FramesCounterUIController : MonoBehaviour
    {
        public const string DISPLAY_FORMAT = "FPS {0}";

        public Text display;
        public float targetRate = 0.3f;

        void OnEnable()
        {
            var mamanger = GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<FramesCounterManager>.Instance;
            var counter = mamanger.GetCouner(this.targetRate);
            // The counter is shared, so other listeners on the same period receive the same
            // values.
            counter.OnChange += UpdateUI;
        }

        void OnDisable()
        {
            var mamanger = GALMEZA.Portable.Singletons.AutoSingletonMonoBehaviour<FramesCounterManager>.Instance;
            // Finds the counter again by targetRate. If targetRate changed while enabled, this can
            // return a different counter and leave UpdateUI attached to the old one.
            var counter = mamanger.GetCouner(this.targetRate);
            counter.OnChange -= UpdateUI;
        }

        public void UpdateUI(int fps)
        {
            // Sixty frames per second displays as "FPS 60". display must be assigned, because
            // RequireComponent only guarantees that a Text exists on the object.
            this.display.text = string.Format(DISPLAY_FORMAT, fps);
        }

    }

}
