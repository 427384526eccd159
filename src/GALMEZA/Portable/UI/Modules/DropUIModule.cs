using UnityEngine;
using UnityEngine.EventSystems;

namespace GALMEZA.Portable.UI.Modules
{
    /// <summary>
    /// Makes a slot draggable and a drop target: a slot dropped here is passed, with this slot, to the handler.
    /// </summary>
    public class DropUIModule : MonoBehaviour, IDragHandler, IDropHandler
    {
        private ISlotDropHandler _handler;

        public void SetHandler(ISlotDropHandler handler)
        {
            _handler = handler;
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnDrop(PointerEventData eventData)
        {
            var dragged = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<SimpleUISlot>() : null;
            if (_handler == null || !dragged)
            {
                return;
            }
            _handler.HandleDrop(dragged, GetComponent<SimpleUISlot>());
        }
    }
}
