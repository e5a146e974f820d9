/*
 * Shared gameplay helpers: a one-shot delayed call on TimerSystem, a slow-motion effect that
 * tweens Time.timeScale back to 1, mm:ss formatting, a pop-in scale tween for panels and text
 * truncation. Both tweens are kept in fields, so each new call kills or completes the previous one
 * first.
 */
using System;
using DG.Tweening;
using Framework;
using UnityEngine;

public class CommonFunction : Singleton<CommonFunction>
{
    public void DeleayToFunction(Action targetAction, float deleayTime)
    {
        TimerObject timerObject = null;
        // timerObject is declared before the call so the lambda can capture it and stop its own
        // timer after the first run.
        timerObject = TimerSystem.Start(obj =>
        {
            targetAction();
            timerObject.Stop();
        }, false, deleayTime, 0, 0);
    }
    private Tweener TimerTweener;
    public void BulletTime(float initScale = 0.1f)
    {
        if (TimerTweener != null) TimerTweener.Kill();
        Time.timeScale = initScale;
        // SetUpdate(true) runs the tween on unscaled time, so the slowdown it applies does not
        // slow its own 1.5 second return to 1.
        TimerTweener = DOTween.To(() => initScale, value => Time.timeScale = value, 1, 1.5f).SetEase(Ease.Linear).SetUpdate(true);
    }
    public string OnGetMinuteWithSecond(int value)
    {
        string M = value / 60 < 10 ? "0" + value / 60 : (value / 60).ToString();
        // E.g. 125 gives "02:05"; minutes are not capped, so 3725 gives "62:05".
        string S = value % 60 < 10 ? "0" + value % 60 : (value % 60).ToString();
        return M + ":" + S;
    }
    private Tweener ScaleTweener;
    public void OnCommonPanelTween(Transform target, float time = .5f)
    {
        if (ScaleTweener != null) ScaleTweener.Complete();
        var preData = target.localScale;
        target.localScale *= .8f;
        ScaleTweener = target.DOScale(preData, time).SetEase(Ease.OutElastic).SetAutoKill().OnComplete(() => target.localScale = preData);
    }
    public string onCutText(string targetString, int limitLength = 9, string replaceString = "...")
    {
        if (targetString.Length > limitLength)
        {
            // E.g. "HelloWorld!" with the default limit 9 becomes "HelloWorl..."; a string of
            // exactly 9 characters is returned unchanged.
            targetString = targetString.Remove(limitLength);
            targetString += replaceString;
        }
        return targetString;
    }
}
