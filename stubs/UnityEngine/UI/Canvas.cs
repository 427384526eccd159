// Stand-in for UnityEngine's Canvas and UnityEngine.UI.CanvasScaler: they keep their settings; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }

        public Camera worldCamera { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        private Vector2 _referenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution
        {
            get { return _referenceResolution; }
            set { _referenceResolution = value; }
        }
    }
}
