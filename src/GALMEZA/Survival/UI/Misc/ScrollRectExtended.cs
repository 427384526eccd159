/*
 * ScrollRect that can glide its content to a target anchored position, or bring a child toward the
 * viewport centre. CenterAt clamps the target to the scrollable range on enabled axes and keeps
 * the current value on locked ones. It then starts a coroutine that eases the content there. A new
 * request or the start of a drag cancels the move. On arrival, OnCompleteMoving reports the
 * position and the targeted child, if any.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GALMEZA.Survival.UI.Misc
{
    public class ScrollRectExtended : ScrollRect
    {
        /// <summary>
        /// Squared distance per axis, so 0.1 means within about 0.316 units.
        /// </summary>
        private const float COMPLETE_DELTA = 0.1f;

        [SerializeField]
        public ScrollRectExtendedEvent OnCompleteMoving;
        private RectTransform _targetTransform;

        private IEnumerator _moveCoroutine;

        public void CenterAt(Vector2 pos, float speed = 1.0f, bool immidiate = false)
        {
            // The immediate jump skips clamping and the axis locks and raises no OnCompleteMoving.
            // It does not stop a running move.
            if(immidiate)
            {
                SetContentAnchoredPosition(pos);
                return;
            }

            if (_moveCoroutine != null)
            {
                StopCoroutine(_moveCoroutine);
            }

            Vector2 _targetPos = pos;
            if (!horizontal)
            {
                _targetPos.x = content.anchoredPosition.x;
            }

            if (!vertical)
            {
                _targetPos.y = content.anchoredPosition.y;
            }

            // Clamped to the scroll range, from -(content size - viewport size) to 0, so a 500-wide
            // content in a 400-wide viewport takes X between -100 and 0.
            _targetPos.x = Mathf.Clamp(_targetPos.x, -Mathf.Max(0, content.rect.width - viewport.rect.width), 0);
            _targetPos.y = Mathf.Clamp(_targetPos.y, -Mathf.Max(0, content.rect.height - viewport.rect.height), 0);

            _moveCoroutine = MoveCoroutine(_targetPos, speed);
            StartCoroutine(_moveCoroutine);
        }

        public void CenterAt(RectTransform rect, float speed = 1.0f, bool immidiate = false)
        {
            if (!rect.IsChildOf(content)) { return; }
            
            _targetTransform = rect;
            var screenCenter = new Vector2(viewport.rect.size.x / 2, viewport.rect.size.y / 2);
            // Puts the child's anchored position at the viewport centre. With a 400-wide viewport
            // and a child at x 600, the target is 200 - 600 = -400, which is clamped afterwards.
            var offset = screenCenter - rect.anchoredPosition;
            CenterAt(offset, speed, immidiate);
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            base.OnBeginDrag(eventData);

            if (_moveCoroutine != null)
            {
                StopCoroutine(_moveCoroutine);
            }
        }

        private IEnumerator MoveCoroutine(Vector2 pos, float speed)
        {
            while (!IsCompleteMoving(pos))
            {
                // Each step covers fixedDeltaTime * speed of the remaining distance. At 0.02 and
                // speed 1 that is 2% per step, so the move slows as it nears the target.
                content.anchoredPosition = Vector2.Lerp(content.anchoredPosition, pos, Time.fixedDeltaTime * speed);
                yield return new WaitForSecondsRealtime(0);
            }

            // The child is the one passed to the RectTransform overload, and it is cleared after
            // each completed move.
            OnCompleteMoving.Invoke(pos, _targetTransform);
            _targetTransform = null;
        }

        private bool IsCompleteMoving(Vector2 _targetPos)
        {
            bool result = true;

            // Locked axes count as arrived; only enabled axes are tested.
            if (horizontal)
            {
                var sqrEulX = (content.anchoredPosition.x - _targetPos.x) * (content.anchoredPosition.x - _targetPos.x);
                result &= sqrEulX <= COMPLETE_DELTA;
            }

            if (vertical)
            {
                var sqrEulY = (content.anchoredPosition.y - _targetPos.y) * (content.anchoredPosition.y - _targetPos.y);
                result &= sqrEulY <= COMPLETE_DELTA;
            }

            return result;
        }
    }

    [System.Serializable]
    public class ScrollRectExtendedEvent : UnityEvent<Vector2, RectTransform>
    {
    }
}
