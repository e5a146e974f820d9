using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Adds an entry of the given event type and callback to an EventTrigger.
/// </summary>
public static class EventTriggerExtension
{
    public static void AddTrigger(this EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> callback)
    {
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(callback);
        trigger.triggers.Add(entry);
    }
}
