/*
 * Flies pooled copies of the obj prefab from a start point to a target along a randomly bent
 * curve. Each copy spins one full turn, then grows and fades out before it is handed back to the
 * pool. Init must run before Play, because it builds the pool. Play staggers the copies by delay
 * and ties the optional callback to the first copy.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对象指定目标位置移动（用于道具模块）
/// </summary>
public class TargetBezierMove : MonoBehaviour
{
    [Header("移动对象")] 
    public GameObject obj;
    private ObjectPool objectPool;
    private Transform tran;
    public void Init()
    {
        tran = transform;
        objectPool = new ObjectPool(ObjContruct, ObjDestroy, ObjEnabled, ObjDisabled);
    }
    /// <summary>
    /// 沿曲线将对象移向目标点
    /// </summary>
    /// <param name="num">数量</param>
    /// <param name="startPos">出生点</param>
    /// <param name="targetPos">目标点</param>
    /// <param name="duration">动画时间</param>
    /// <param name="delay">延时出发间隔时间</param>
    /// <param name="callBack">结束回调</param>
    public void Play(int num, Vector3 startPos, Vector3 targetPos, float duration, float delay = 0, System.Action callBack = null)
    {

        for (int i = 0; i < num; i++)
        {
            GameObject obj = objectPool.Get() as GameObject;
            obj.transform.position = startPos;

            // Copy 0 starts with no delay, so the callback fires when that first copy arrives, not
            // the last one.
            if (i == 0 && callBack != null)
            {
                MoveToTarget(obj, startPos, targetPos, duration, i * delay, callBack);
            }
            else
            {
                MoveToTarget(obj, startPos, targetPos, duration, i * delay);
            }
        }
    }

    private void MoveToTarget(GameObject obj, Vector3 startPos, Vector3 target, float duration, float delay, System.Action callBack = null)
    {
        //限制x bezier的取值
        Vector3 bezier = (startPos + target) * 0.3f;
        // The integer Range returns -2, -1, 0 or 1.
        bezier.x += Random.Range(-2, 2);
        bezier.z = tran.position.z;
        Vector3[] vects = GetBeizerList(startPos, bezier, target, 30);
        var objimg = obj.GetComponent<Image>();
        obj.transform.DORotate(new Vector3(0, 0, 360), duration, RotateMode.LocalAxisAdd);
        obj.transform.DOPath(vects, duration, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).SetDelay(delay).OnComplete(() =>
        {
            callBack?.Invoke();
            // ObjEnabled resets this scale of 4 when the copy is reused.
            obj.transform.DOScale(4f, 1f);
            objimg.DOFade(0, 1f).OnComplete(() =>
            {
                objectPool.Remove(obj, false);
                // Restores full opacity after the fade so that a reused copy is visible.
                objimg.color = Color.white;
            });
        });
    }


    private static Vector3 CalculateQuadraticBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        float u = 1 - t;
        float tt = t * t;

        // This is a quadratic Bezier over three points; at t = 0.5 it gives 0.25·p0 + 0.5·p1 +
        // 0.25·p2.
        return u * u * p0 + 2f * u * t * p1 + tt * p2;
    }

    // 生成顶点数组，即获取轨迹路径
    public static Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, int segmentNum)
    {
        Vector3[] path = new Vector3[segmentNum];
        // Sampling starts at t = 1/segmentNum, so the start point is left out and the last entry
        // is exactly endPoint.
        for (int i = 1; i <= segmentNum; i++)
        {
            float t = i / (float)segmentNum;
            Vector3 point = CalculateQuadraticBezierPoint(t, startPoint, controlPoint, endPoint);
            path[i - 1] = point;
        }
        return path;
    }

    void ObjDestroy(object obj)
    {
        Object.Destroy(obj as GameObject);
    }

    void ObjDisabled(object obj)
    {
        (obj as GameObject).SetActive(false);
    }

    void ObjEnabled(object obj)
    {
        var objTran = (obj as GameObject).transform;
        objTran.localScale = Vector3.one;
        objTran.gameObject.SetActive(true);
    }

    object ObjContruct()
    {
        // Copies are parented under this transform.
        return Instantiate(obj, transform);
    }
}
