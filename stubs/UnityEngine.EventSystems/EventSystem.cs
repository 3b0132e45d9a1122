// Stand-in for Unity (UnityEngine.EventSystems): pointer handlers, event data, ExecuteEvents, and the EventSystem with the host's tap and drag-end.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public RaycastResult pointerCurrentRaycast;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag((PointerEventData)d);

        // Calls the handler on each enabled component of target that implements T.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in target.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.enabled)) { functor(h, eventData); any = true; }
            return any;
        }

        // The first object from root up its parents that has a handler of T.
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
                foreach (var c in t.GetComponents<Component>())
                    if (c is T && (!(c is Behaviour b) || b.enabled)) return t.gameObject;
            return null;
        }
    }

    public class EventSystem
    {
        public static EventSystem current { get; set; } = new EventSystem();

        // The stand-in does no hit testing: nothing is reported under the pointer.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }

        private static PointerEventData Data(GameObject go)
        {
            return new PointerEventData(current) { pointerCurrentRaycast = new RaycastResult { gameObject = go } };
        }

        // Host: a tap on go. The click goes to the first object from go up its parents that takes clicks:
        // an interactable Button is invoked, an interactable Toggle flips, and IPointerClickHandlers are called.
        public static bool Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var data = Data(go);
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool taker = false, any = false;
                foreach (var c in t.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.enabled) continue;
                    try
                    {
                        if (c is Button btn) { taker = true; if (btn.IsInteractable()) { any = true; btn.onClick.Invoke(); } }
                        else if (c is Toggle tg) { taker = true; if (tg.IsInteractable()) { any = true; tg.isOn = !tg.isOn; } }
                        else if (c is IPointerClickHandler h) { taker = true; any = true; h.OnPointerClick(data); }
                    }
                    catch (System.Exception e) { UnityHost.Report(e); } // as Unity logs an exception in a handler and goes on
                }
                if (taker) return any;
            }
            return false;
        }

        // Host: the end of a drag on go, sent to the first object from go up its parents with an IEndDragHandler.
        public static void EndDrag(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IEndDragHandler>(go), Data(go), ExecuteEvents.endDragHandler);
        }
    }
}
