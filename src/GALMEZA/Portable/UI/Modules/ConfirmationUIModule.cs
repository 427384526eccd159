using UnityEngine;

namespace GALMEZA.Portable.UI.Modules
{
    /// <summary>
    /// While DoAsk is set, the slot's first tap only shows the question and a second tap runs it.
    /// </summary>
    public class ConfirmationUIModule : MonoBehaviour
    {
        public bool DoAsk = true;

        [SerializeField] private GameObject _question;

        private bool _asked;

        /// <summary>
        /// Called by SimpleUISlot.Click: true when the click may go on.
        /// </summary>
        public bool Confirm()
        {
            if (!DoAsk || _asked)
            {
                SetAsked(false);
                return true;
            }
            SetAsked(true);
            return false;
        }

        private void OnDisable()
        {
            SetAsked(false);
        }

        private void SetAsked(bool state)
        {
            _asked = state;
            if (_question)
            {
                _question.SetActive(state);
            }
        }
    }
}
