// Stand-in for UnityEngine.UI.ScrollRect: holds its content and viewport and moves the content when told.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private RectTransform _content;
        private RectTransform _viewport;
        private bool _horizontal = true;
        private bool _vertical = true;

        public RectTransform content
        {
            get { return _content; }
        }

        public RectTransform viewport
        {
            get { return _viewport; }
        }

        public bool horizontal
        {
            get { return _horizontal; }
        }

        public bool vertical
        {
            get { return _vertical; }
        }

        /// <summary>
        /// Empty in this stub; Unity's ScrollRect records the pointer and content start positions
        /// here and begins dragging.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!_horizontal)
            {
                position.x = _content.anchoredPosition.x;
            }
            if (!_vertical)
            {
                position.y = _content.anchoredPosition.y;
            }
            _content.anchoredPosition = position;
        }
    }
}
