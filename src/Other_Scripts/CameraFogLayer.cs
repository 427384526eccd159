/*
 * Turns scene fog on or off for this camera only, saving the global fog setting before it renders
 * and restoring it afterwards.
 */
using UnityEngine;

namespace Other_Scripts
{
    [RequireComponent(typeof(Camera))]
    public class CameraFogLayer: MonoBehaviour
    {
        public bool EnableFog = true;

        private bool _previousFogState = false;

        private void OnPreRender() {
            _previousFogState = RenderSettings.fog;

            RenderSettings.fog = EnableFog;
        }

        private void OnPostRender() { RenderSettings.fog = _previousFogState; }
    }
}
