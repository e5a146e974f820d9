/*
 * Hands the pointer and drag events of its object on to the callbacks that Terrace sets.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class EvenTriggerCall : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Action<PointerEventData> OnPointerDownCallBack;
    public Action<PointerEventData> OnPointerUpCallBack;
    public Action<PointerEventData> OnBeginDragCallBack;
    public Action<PointerEventData> OnDragCallBack;
    public Action<PointerEventData> OnEndDragCallBack;

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPointerDownCallBack?.Invoke(eventData);
    }

    /// <summary>
    /// Unity sends pointer-up to the object that took the pointer-down, so this arrives only
    /// because the class also handles OnPointerDown, whether or not its callback is set.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        OnPointerUpCallBack?.Invoke(eventData);
    }

    /// <summary>
    /// Unity picks the drag target by IDragHandler, so begin and end drag come here only because
    /// OnDrag is handled too.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        OnBeginDragCallBack?.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        OnDragCallBack?.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        OnEndDragCallBack?.Invoke(eventData);
    }
}
