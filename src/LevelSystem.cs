/*
 * Drives the level HUD, and Init must run before the other methods because it finds the UI
 * children and subscribes the callbacks. It shows a car experience slider filled from GameData's
 * crash experience ratio. A compose-level badge follows ComposeLevelManager through its experience
 * and level-up callbacks. A map progress slider is kept in PlayerPrefs. AddExp animates the car
 * slider to the current ratio, while LevelUp fills it, restarts it and grants a crash reward.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;


/// <summary>
/// 等级系统
/// </summary>
public class LevelSystem : MonoSingleton<LevelSystem>
{
    private Transform tran;

    //车等级
    private Slider carSlider;

    //合成等级
    private Image levelImg;
    private Text levelText;
    private LevelUpPanel lvUpPanel;

    //地图进度
    private Slider mapSlider;
    /// <summary>
    /// Static so it can be read without the instance; loaded from PlayerPrefs and raised each time
    /// the map slider fills.
    /// </summary>
    public static int mapLevel { get; private set; }
    private int mapCount; //0-4
    private const string Pref_MapCount = "MapCount";
    private const string Pref_MapLevel = "MapLevel";

    public void Init()
    {
        tran = transform;

        carSlider = tran.Find("CarSlider").GetComponent<Slider>();
        carSlider.minValue = 0;
        carSlider.maxValue = 1;
        carSlider.value = Singleton<GameData>.instance.CrashExp / Singleton<GameData>.instance.GetUpgradeCrashExp();

        mapSlider = tran.Find("MapSlider").GetComponent<Slider>();
        InitMapData( );

        levelImg = tran.Find("Level").GetComponent<Image>();
        levelText = tran.Find("Level/Text").GetComponent<Text>();
        // atLevel is shown plus one, so level 0 displays as 1.
        levelText.text = (Singleton<ComposeLevelManager>.instance.atLevel + 1).ToString();
        levelImg.fillAmount = Singleton<ComposeLevelManager>.instance.GetAtLevelRatio();

        lvUpPanel = tran.Find("LevelUpPanel").GetComponent<LevelUpPanel>();
        lvUpPanel.Init();

        Singleton<ComposeLevelManager>.instance.OnExpChangeCallBack += OnExpChangeCallBack;
        Singleton<ComposeLevelManager>.instance.OnLevelUpCallBack += OnLevelUpCallBack;

        tran.gameObject.SetActive(true);
    }

    private void OnLevelUpCallBack(int lv)
    {
        //玩家升级
        Singleton<PhonePluginHelper>.instance.SetLevel(lv);

        // For lv 3 this completes mission "合成等级：2", begins "合成等级：3", shows 4 and opens the panel
        // with 4.
        Singleton<PhonePluginHelper>.instance.MissionComplete("合成等级：" + (lv - 1));
        Singleton<PhonePluginHelper>.instance.MissionBegin("合成等级：" + (lv));

        levelText.text = (lv + 1).ToString();

        lvUpPanel.Open(lv + 1);
    }

    private void OnExpChangeCallBack(float pre)
    {
        levelImg.fillAmount = pre;
    }
    public void AddExp()
    {
        Debug.Log("crashExp: " + Singleton<GameData>.instance.CrashExp+" / "+ Singleton<GameData>.instance.GetUpgradeCrashExp());

        float ratio = Singleton<GameData>.instance.CrashExp / Singleton<GameData>.instance.GetUpgradeCrashExp();
        carSlider.DOValue(ratio, 1).SetEase(Ease.OutQuad);
    }

    public void LevelUp()
    {
        Debug.Log("crashExp: " + Singleton<GameData>.instance.CrashExp + " / " + Singleton<GameData>.instance.GetUpgradeCrashExp());


        // The bar fills to full in 0.2 s before it is zeroed and animated to the new ratio, so it
        // visibly wraps around before the reward is given.
        carSlider.DOValue(1, 0.2f).OnComplete(() =>
        {
            carSlider.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);

            carSlider.value = 0;

            float ratio = Singleton<GameData>.instance.CrashExp / Singleton<GameData>.instance.GetUpgradeCrashExp();
            carSlider.DOValue(ratio, 1).SetEase(Ease.OutQuad);

            Singleton<SoundManager>.instance.PlaySound("Bonus");

            MonoSingleton<RewardSystem>.instance.CrashReward();

        });

    }

    #region 地图进度
    private void InitMapData()
    {
        mapLevel = PlayerPrefs.GetInt(Pref_MapLevel,0);

        // Five steps fill one map level.
        mapSlider.maxValue = 5;
        mapSlider.minValue = 0;
        mapSlider.value = PlayerPrefs.GetInt(Pref_MapCount,0);
    }
    public void OpenMapSlider()
    {
        mapSlider.gameObject.SetActive(true);
    }
    public void CloseMapSlider()
    {
        mapSlider.gameObject.SetActive(false);
    }

    /// <summary>
    /// 增加地图层数
    /// </summary>
    public void AddMapCount(Action action)
    {
        // Targets one step above the current value. For example, 4 goes to 5, which reaches
        // maxValue, so mapLevel rises and is saved, the slider returns to 0, action runs, and
        // count 0 is stored.
        int at = (int)mapSlider.value + 1;
        DOTween.To(
            () => mapSlider.value,
            (x) => mapSlider.value = x,
            at, 0.5f)
            .OnComplete(() =>
            {
                if (mapSlider.value >= mapSlider.maxValue)
                {
                    mapLevel++;
                    PlayerPrefs.SetInt(Pref_MapLevel, mapLevel);

                    mapSlider.value = 0;

                    //场景背景改变
                    action?.Invoke();
                }
                // Saved after the wrap-around check, so a full bar is stored as 0.
                PlayerPrefs.SetInt(Pref_MapCount, (int)mapSlider.value);
            });

    }

    #endregion


}
