/*
 * Drives a hand pointer that acts out a swipe or a tap. StartGesture activates this object, shows
 * the hand and passes the gesture to the Animator as an integer, then sets a bool flag to play it.
 * The flag is cleared on enable and on disable, so a re-shown hand stays idle until a new gesture
 * is started.
 */
using UnityEngine;

namespace GALMEZA.Survival.UI.Gestures
{
    public class GestureManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _hand;

        [SerializeField]
        private GameObject _highLight;

        [SerializeField]
        private Animator _handAnimator;

        private const string BOOL_ACTION = "UseAction";
        private const string ACTION_ID = "ActionID";

        /// <summary>
        /// Member order matters because SetAnimation sends the integer value to the Animator's
        /// ActionID parameter, so SlideHorizontalBoth is 0 and Tap is 6. Reordering members changes
        /// which animation plays.
        /// </summary>
        public enum GestureType {
            SlideHorizontalBoth,
            SlideHorizontalLeft,
            SlideHorizontalRight,
            SlideVerticalBoth,
            SlideVerticalUp,
            SlideVerticalDown,
            Tap,
        }

        public void OnEnable () {
            _handAnimator.SetBool(BOOL_ACTION, false);
        }

        private void OnDisable()
        {
            _handAnimator.SetBool(BOOL_ACTION, false);
        }

        public void StartGesture(GestureType gesture)
        {
            gameObject.SetActive(true);
            SetActiveAll(false);
            _hand.SetActive(true);
            SetAnimation(gesture);
        }

        private void SetAnimation(GestureType gesture)
        {
            _handAnimator.SetInteger(ACTION_ID, (int) gesture);
            _handAnimator.SetBool(BOOL_ACTION, true);
        }

        public void SetActiveAll(bool state)
        {
            _hand.SetActive(state);
        }
    }
}
