/*
 * Drives a daily diamond reward: five claims per day are stored in PlayerPrefs, each claim pays
 * more than the last, and one payout handler serves both the button's rewarded ad and
 * RewardSystem's falling diamond. Init wires the callbacks and loads the stored state before
 * Refresh shows it.
 */
using UnityEngine;
using UnityEngine.UI;


public class RewardDiamond : MonoBehaviour
{
    private Button btn;
    private GameObject load;
    private readonly int maxNum = 13; //最大钻石数量
    private Text numText;
    private Text countText;
    private GameObject cdImg;
    private int num; //数量
    private int count; //次数
    private int diamondDayStamp;//记录本日免费钻石

    public static readonly string Pref_DiamondDay = "DiamondDay";
    public static readonly string Pref_DiamondCount = "DiamondCount";
    public void Init()
    {
        btn = transform.GetComponent<Button>();
        load = btn.transform.Find("loading").gameObject;
        cdImg = transform.Find("CdImg").gameObject;
        numText = btn.transform.Find("num").GetComponent<Text>();
        countText = btn.transform.Find("count").GetComponent<Text>();
       
        btn.onClick.AddListener(OnClickBtn);
        ADSManager.instance.WaitingRewardCallback += () =>
        {
            load.SetActive(true);
        };
        ADSManager.instance.RewardCompleteCallback += () =>
        {
            load.SetActive(false);
        };
        MonoSingleton<RewardSystem>.instance.DiamondRewardAction = OnAdsComplete;

        InitData();
        Refresh();
    }
    private void InitData()
    {
        int timestamp = TimeUtils.GetTodayTimestamp(0, 0, 0);
        //次数
        diamondDayStamp = PlayerPrefs.GetInt(Pref_DiamondDay, 0);
        // Once 86400 seconds separate today's stamp from the stored one, the stamp advances and
        // the claims reset to 5.
        if (timestamp - diamondDayStamp >= 86400)
        {
            diamondDayStamp = timestamp;
            PlayerPrefs.SetInt(Pref_DiamondDay, timestamp);
            PlayerPrefs.SetInt(Pref_DiamondCount, 5);
        }
        count = PlayerPrefs.GetInt(Pref_DiamondCount, 5);

        //数量
        num = maxNum - count;

        // Keeps the key present, since RewardSystem.StartFallGift reads it with a default of 0 and
        // would otherwise stop the diamond fall on a first run.
        PlayerPrefs.SetInt(Pref_DiamondCount, count);
    }
    private void OnClickBtn()
    {
        if (count <= 0)
        {
            return;
        }
        // ADSManager holds one reward delegate that ShopItem also assigns, so this button claims
        // it again on every click.
        ADSManager.instance.RewardGivenCallback = OnAdsComplete;
        ADSManager.instance.OnShowRewardAd("每日钻石" + num);
    }

    private void OnAdsComplete()
    {
        GameData.instance.ChangeDiamond(num);
        MonoSingleton<UIManager>.instance.PlayDiamondParticle(num);

        // Pays before decrementing: with 5 left it pays 8, then shows +9 with 4 left.
        count--;
        num = maxNum - count;
        PlayerPrefs.SetInt(Pref_DiamondCount, count);
        Refresh();
    }

    private void Refresh()
    {
        numText.text = "+" + num;
        countText.text = $"{count}/5";
        btn.interactable = count > 0;
        cdImg.SetActive(count <= 0);
    }
}
