/*
 * Singleton host for floating text tips on the scene's Canvas, taking Tip instances from a pool
 * and handing them back when their animation ends. 2D callers pass canvas-centred positions
 * directly; 3D callers pass world positions, which Util.PointTo2D converts first. Pooled objects
 * are created from a Resources prefab and shown or hidden through the static callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// tip 界面，实例化多个tip ，用来显示伤害 
/// </summary>
public class UITip : MonoSingleton<UITip>
{
    const string tipResPath = "Prefabs/Other/Tip";
    /// <summary>
    /// The pool is built with static callbacks, since it is a field initialiser and cannot use
    /// instance members.
    /// </summary>
    ObjectPool tipPool = new ObjectPool(OnTipContruct, null, OnTipEnabled, OnTipDisbled);

    private void Awake()
    {
        //设置父类,为画布
        gameObject.transform.SetParent(GameObject.Find("Canvas").transform);
        gameObject.transform.localScale = Vector3.one;
    }

    //_2D
    public void ShowTip2D(string text, Color color, Vector3 pos, float duration = 0.5f, float delay = 0)
    {
        AddTip(text, color, pos, duration, delay);
    }

    //_3D
    public void ShowTip3D(string text, Color color, Vector3 pos, float duration = 0.5f, float delay = 0)
    {
        Vector3 curPos = Util.PointTo2D(pos);
        AddTip(text, color, curPos, duration, delay);
    }

    //创建_tip
    private void AddTip(string text, Color color, Vector3 pos, float duration = 0.5f, float delay = 0)
    {
        GameObject tip = tipPool.Get() as GameObject;
        tip.transform.SetParent(transform);
        // Scale is reset after reparenting because SetParent keeps the old world scale by default.
        tip.transform.localScale = Vector3.one;
        // OnTipOver is passed as the finish callback so the tip returns to the pool when its tween
        // completes.
        tip.GetComponent<Tip>().SetData(text, color, OnTipOver, pos, duration, delay);
    }

    void OnTipOver(GameObject obj)
    {
        tipPool.Remove(obj, false);
    }

    static void OnTipDisbled(object obj)
    {
        ((GameObject)obj).SetActive(false);
    }
    static void OnTipEnabled(object obj)
    {
        ((GameObject)obj).SetActive(true);
    }

    static GameObject OnTipContruct()
    {
        return GameObject.Instantiate(Resources.Load<GameObject>(tipResPath));
    }
}
