/*
 * Animates one floating text tip: it resets opacity, sets text, colour and position, then rises
 * offsetY units while fading out. Both tweens ignore time scale, and the caller's callback
 * receives this GameObject when the rise ends.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Tip : MonoBehaviour
{
    private float offsetY = 100;

    private CanvasGroup cg;
    private Text contenText;
    private RectTransform rTransform;

    private void Awake()
    {
        cg = GetComponent<CanvasGroup>();
        rTransform = GetComponent<RectTransform>();
        contenText = GetComponent<Text>();
    }

    public void SetData(string text, Color color, Action<GameObject> overCallback,Vector3 pos, float duration = 0.5f, float tweenDelay = 0)
    {
        cg.alpha = 1;
        contenText.text = text;
        contenText.color = color;
        rTransform.localPosition = pos;
       // Position was just set from pos, so the target is pos.y + 100.
       transform.DOLocalMoveY(transform.localPosition.y + offsetY, duration)
            .SetDelay(tweenDelay)
            .SetEase(Ease.InOutSine)
            .SetUpdate(true)
            .OnPlay(delegate { 
                // The fade starts when the rise starts playing and lasts 80% of duration, so with
                // no delay the text is gone before the rise ends.
                cg.DOFade(0,duration*0.8f)
                .SetDelay(tweenDelay)
                .SetEase(Ease.InSine)
                .SetUpdate(true);
            })
            .OnComplete(delegate { overCallback(gameObject); });

    }


}
