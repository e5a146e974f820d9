/*
 * Tracks a level and experience progress, both saved in PlayerPrefs. Level L needs 2^(L+3)
 * experience, and the stored value is the experience still missing in the current level. InitData
 * must run first to load both values. OnAddExp then subtracts experience, raises levels and
 * reports the filled ratio through the callbacks.
 */
using System;
using UnityEngine;

//对积分系统的钩子处理,每加积分进行一次hook检测是否升级，会刷新对应进度条变化
public class ComposeLevelManager : Singleton<ComposeLevelManager>
{
    /// <summary>
    /// 距离下一级的剩余经验
    /// </summary>
    private double surplusLevelUp = 0;
    
    public int atLevel { get; private set; } = 0;

    /// <summary>
    /// 当前等级剩余经验
    /// </summary>
    private double atSurplusLevelUp = 0;
    
    public Action<float> OnExpChangeCallBack = null;

    public Action<int> OnLevelUpCallBack = null;
    
    //首次加载需进行数据初始化
    public void InitData()
    {
        //获得当前等级，保留当前级的剩余经验
        atLevel = PlayerPrefs.GetInt("atLevel", 0);
        atSurplusLevelUp = Double.Parse(PlayerPrefs.GetString("atSurplusLevelUp", "8"));
        surplusLevelUp = Mathf.Pow(2,atLevel+3);//获得下一级需要的经验值
        // A saved remainder outside 0 to the threshold is reset to half the threshold, which gives
        // a ratio of 0.5.
        if (atSurplusLevelUp <0 || atSurplusLevelUp > surplusLevelUp)
        {
            atSurplusLevelUp = surplusLevelUp / 2;
            PlayerPrefs.SetString("atSurplusLevelUp", atSurplusLevelUp.ToString());
        }
    }
    
    /// <summary>
    /// 获得当前级别的百分占比
    /// </summary>
    public float GetAtLevelRatio()
    {
        return (float)((surplusLevelUp - atSurplusLevelUp) / surplusLevelUp);
    }

    /// <summary>
    /// 加经验时调用，value 为 元素 的index
    /// </summary>
    /// <param name="value"></param>
    public void OnAddExp(int value)
    {
        double changeExpValue = Mathf.Pow(2, value);
        atSurplusLevelUp -= changeExpValue;
        //升级
        while (atSurplusLevelUp <= 0)
        {
            atLevel++;
            OnLevelUpCallBack?.Invoke(atLevel);
            surplusLevelUp = Mathf.Pow(2,atLevel + 3);//获得下一级需要的经验值
            // Overshoot carries over. At level 0 with 3 left, OnAddExp(3) leaves -5, so level 1
            // starts with 16 - 5 = 11 left.
            atSurplusLevelUp = surplusLevelUp + atSurplusLevelUp;
            PlayerPrefs.SetInt("atLevel",atLevel);//保存升级数据
        }
        PlayerPrefs.SetString("atSurplusLevelUp", atSurplusLevelUp.ToString());
        OnExpChangeCallBack?.Invoke(GetAtLevelRatio());
    }
}
