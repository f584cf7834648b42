// Stand-in for the engine's UI ScrollRect: a drag moves its content sideways.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public RectTransform content;
        public bool inertia = true;
        public bool horizontal = true;

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null || !horizontal)
                return;
            Vector2 position = content.anchoredPosition;
            position.x += eventData.delta.x;
            content.anchoredPosition = position;
        }
    }
}
