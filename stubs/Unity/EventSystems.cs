// Stand-in for the Unity engine's EventSystems: pointer events from the player's taps and drags
// reach the first object, from the one under the pointer up through its parents, with a component
// that handles them (EventTrigger entries included), as Unity's input module sends them.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; internal set; }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; internal set; }
        /// <summary>
        /// This is always null here, while Unity gives the camera of the raycast the pointer
        /// entered by, which is null for an overlay canvas.
        /// </summary>
        public Camera enterEventCamera { get { return null; } }
        public RaycastResult pointerCurrentRaycast { get; internal set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType
    {
        PointerDown
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; set; } = new List<Entry>();
    }

    /// <summary>Delivers the player's pointer input.</summary>
    internal static class PointerInput
    {
        static GameObject Handler<T>(GameObject go, out T handler) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components)
                    if (c is T h && ((Behaviour)c).enabled || c is EventTrigger && ((Behaviour)c).enabled)
                    {
                        handler = c as T;
                        if (c is EventTrigger trigger && typeof(T) == typeof(IPointerDownHandler))
                            foreach (var e in trigger.triggers.ToArray())
                                if (e.eventID == EventTriggerType.PointerDown) e.callback.Invoke(null);
                        return t.gameObject;
                    }
            handler = null;
            return null;
        }

        static PointerEventData Data(GameObject over)
        {
            var p = over.transform.position;
            return new PointerEventData { position = new Vector2(p.x, p.y), pointerCurrentRaycast = new RaycastResult { gameObject = over } };
        }

        internal static GameObject Down(GameObject target)
        {
            var data = Data(target);
            Handler<IPointerEnterHandler>(target, out var enter);
            enter?.OnPointerEnter(data);
            var pressed = Handler<IPointerDownHandler>(target, out var down);
            down?.OnPointerDown(data);
            return pressed ?? target;
        }

        internal static void Up(GameObject pressed, GameObject over, bool click)
        {
            var data = Data(over);
            Handler<IPointerUpHandler>(pressed, out var up);
            up?.OnPointerUp(data);
            // A click goes straight to the first Selectable from the released object upward,
            // calling Button.onClick or flipping Toggle.isOn. In Unity it reaches them through
            // IPointerClickHandler, and only when press and release land on the same handler.
            if (click)
            {
                for (var t = over.transform; t != null; t = t.parent)
                {
                    var selectable = t.gameObject.components.Find(c => c is UI.Selectable) as UI.Selectable;
                    if (selectable == null) continue;
                    if (!selectable.interactable || !selectable.enabled) Debug.Log("not interactable: " + t.name);
                    else if (selectable is UI.Button button) button.onClick.Invoke();
                    else if (selectable is UI.Toggle toggle) toggle.isOn = !toggle.isOn;
                    break;
                }
            }
            Handler<IPointerExitHandler>(over, out var exit);
            exit?.OnPointerExit(data);
        }

        internal static GameObject BeginDrag(GameObject pressed)
        {
            var dragged = Handler<IBeginDragHandler>(pressed, out var begin);
            begin?.OnBeginDrag(Data(pressed));
            return dragged;
        }

        internal static void Drag(GameObject dragged, GameObject over)
        {
            if (dragged == null) return;
            Handler<IDragHandler>(dragged, out var drag);
            drag?.OnDrag(Data(over));
        }

        internal static void EndDrag(GameObject dragged, GameObject over)
        {
            if (dragged == null) return;
            Handler<IEndDragHandler>(dragged, out var end);
            end?.OnEndDrag(Data(over));
        }
    }
}
