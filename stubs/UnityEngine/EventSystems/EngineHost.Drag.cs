// Stand-in for the engine's pointer drag: the host drags a UI object as the event system would.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Only OnDrag and then OnEndDrag reach the target's own active behaviours; Unity also
        /// sends OnBeginDrag and searches parent objects for handlers.
        /// </summary>
        public static void Drag(GameObject target, Vector2 delta)
        {
            PointerEventData data = new PointerEventData(EventSystem.current) { delta = delta, position = Input.mousePosition };
            List<MonoBehaviour> handlers = new List<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in target.GetComponentsInChildren<MonoBehaviour>())
                if (behaviour.gameObject == target && behaviour.isActiveAndEnabled)
                    handlers.Add(behaviour);
            foreach (MonoBehaviour behaviour in handlers)
                if (behaviour is IDragHandler)
                    SendPointerEvent(() => ((IDragHandler)behaviour).OnDrag(data));
            foreach (MonoBehaviour behaviour in handlers)
                if (behaviour is IEndDragHandler)
                    SendPointerEvent(() => ((IEndDragHandler)behaviour).OnEndDrag(data));
        }

        static void SendPointerEvent(Action handler)
        {
            try
            {
                handler();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
