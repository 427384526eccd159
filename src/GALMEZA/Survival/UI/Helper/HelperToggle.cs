/*
 * Settings toggle that mirrors the helper on/off state. On enable it reads the state from the
 * HelperController singleton, and on click it writes the toggle's value back.
 */
using GALMEZA.Portable.Singletons;
using GALMEZA.Survival.HelperSystem;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Survival.UI.Helper
{
    public class HelperToggle : MonoBehaviour
    {
        [SerializeField]
        private Toggle _toggle;

        [SerializeField]
        private GameToggleSpriteSwap _toggleSwap;

        private void OnEnable()
        {
            _toggle.isOn = AutoSingletonMonoBehaviour<HelperController>.Instance.IsHelperEnabled;
        }

        public void OnToggleClick()
        {
            AutoSingletonMonoBehaviour<HelperController>.Instance.SetHelperState(_toggle.isOn);
        }
    }
}
