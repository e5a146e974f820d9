/*
 * Turns a held pointer into OnBtnPress calls every 0.02 seconds, using string-named Invoke
 * scheduling, and reports release through OnBtnUp shortly afterwards. Entering the button also
 * starts the repeat, and leaving or disabling it stops the repeat.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class OnButtonPressed : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public Action OnBtnPress;
    public Action OnBtnUp;
    private void OnDisable()
    {
        if (IsInvoking("OnPressEvent"))
        {
            CancelInvoke("OnPressEvent");
        }
    }

    void OnPressEvent()
    {
        OnBtnPress?.Invoke();
    }

    void OnPressCancle()
    {
        OnBtnUp?.Invoke();
    }

    public void OnPointerEnter(PointerEventData ed)
    {
        if (!IsInvoking("OnPressEvent"))
        {
            // The IsInvoking guard stops down and enter from stacking two schedules, which would
            // double the rate.
            InvokeRepeating("OnPressEvent", 0.02f, 0.02f);
        }
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        if (!IsInvoking("OnPressEvent"))
        {
            InvokeRepeating("OnPressEvent", 0.02f, 0.02f);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (IsInvoking("OnPressEvent"))
        {
            CancelInvoke("OnPressEvent");
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log("up");
        CancelInvoke("OnPressEvent");
        // The method names are passed as strings, so renaming those methods breaks these calls.
        Invoke("OnPressCancle", 0.02f);
    }
}
