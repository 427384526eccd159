using System;
using UnityEngine;

namespace GALMEZA.Portable.UI
{
    /// <summary>
    /// Base of the UI screens: SetActive shows or hides the screen's GameObject and then calls OnActivate.
    /// </summary>
    public class UIController : MonoBehaviour
    {
        /// <summary>
        /// Raised by OnActivate with the screen and its new state.
        /// </summary>
        public static event Action<UIController, bool> OnActivateHandler;

        public virtual void Initialize()
        {
        }

        public virtual void SetActive(bool state)
        {
            gameObject.SetActive(state);
            OnActivate(state);
        }

        public void Disable()
        {
            SetActive(false);
        }

        /// <summary>
        /// Called by SetActive after the screen is shown or hidden.
        /// </summary>
        public virtual void OnActivate(bool state)
        {
            OnActivateHandler?.Invoke(this, state);
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }
    }
}
