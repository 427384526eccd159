// Stand-in for UnityEngine.RectTransform: a Transform with anchors and size; the pivot is the centre.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { SetAnchors(value, _anchorMax); }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { SetAnchors(_anchorMin, value); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        /// <summary>Offset of the pivot from the anchors' reference point, in the parent's space.</summary>
        public Vector2 anchoredPosition
        {
            get
            {
                var anchor = AnchorPoint();
                return new Vector2(localPosition.x - anchor.x, localPosition.y - anchor.y);
            }
            set
            {
                var anchor = AnchorPoint();
                localPosition = new Vector3(anchor.x + value.x, anchor.y + value.y, localPosition.z);
            }
        }

        public Rect rect
        {
            get
            {
                var parentSize = parent is RectTransform p ? p.rect.size : new Vector2(0f, 0f);
                float width = parentSize.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                float height = parentSize.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                // The rect is always centred here, since this stub has no pivot property; in Unity
                // it starts at minus the pivot times the size, which matches only the default
                // centre pivot.
                return new Rect(-width / 2f, -height / 2f, width, height);
            }
        }

        private void SetAnchors(Vector2 min, Vector2 max)
        {
            var kept = anchoredPosition;
            _anchorMin = min;
            _anchorMax = max;
            anchoredPosition = kept;
        }

        private Vector2 AnchorPoint()
        {
            if (!(parent is RectTransform p))
            {
                return new Vector2(0f, 0f);
            }
            var area = p.rect;
            return new Vector2(area.x + area.width * (_anchorMin.x + _anchorMax.x) / 2f, area.y + area.height * (_anchorMin.y + _anchorMax.y) / 2f);
        }
    }
}
