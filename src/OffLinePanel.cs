/*
 * Shows the offline earnings popup. Show animates the reward amount and the time away, then offers
 * two choices: take the amount, or watch an ad for five times as much. Both paths hide the panel
 * and open the sign-in system. ADSManager callbacks toggle the ad button's loading state while an
 * ad is being fetched.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OffLinePanel : MonoBehaviour
{
    private Transform panel;

    private Text timeText;
    private Text scoreText;

    private Button adsBtn;
    private GameObject adsLoading;
    private Text adsNumText;
    private Button takeBtn;

    /// <summary>
    /// The reward passed to Show; the take and ad paths both pay from it.
    /// </summary>
    private double score;

    public void Init()
    {
        panel = transform.Find("panel");

        timeText = transform.Find("panel/offline/time").GetComponent<Text>();
        scoreText = transform.Find("panel/ScoreText").GetComponent<Text>();
        adsBtn = transform.Find("panel/AdsBtn").GetComponent<Button>();
        takeBtn = transform.Find("panel/TakeBtn").GetComponent<Button>();
        adsNumText = transform.Find("panel/AdsBtn/Num").GetComponent<Text>();
        adsLoading = adsBtn.transform.Find("loading").gameObject;

        adsBtn.onClick.AddListener(OnClickAdsBtn);
        takeBtn.onClick.AddListener(OnClickTakeBtn);

        Singleton<ADSManager>.instance.WaitingRewardCallback += RewardCacheStart;
        Singleton<ADSManager>.instance.RewardCompleteCallback += RewardCacheComplete;
    }

    void RewardCacheStart()
    {
        adsLoading.SetActive(true);
        adsBtn.interactable = false;
    }

    void RewardCacheComplete()
    {
        adsLoading.SetActive(false);
        adsBtn.interactable = true;
    }

    /// <summary>
    /// The time value is in seconds.
    /// </summary>
    public void Show(double score, int time)
    {
        this.score = score;
        scoreText.text = "0";
        // A DOTween string tween animates the text from "0" to the shortened reward over 1 second,
        // starting after 0.5 seconds.
        DOTween.To(() => "0", v =>
        {
            scoreText.text = v;
        }, Singleton<NumberShorten>.instance.OnNumberShorten(score), 1).SetDelay(0.5f);

        var ts = new System.TimeSpan(0, 0, time);
        // Parts are not zero-padded; for example, 3725 seconds shows as "1:2:5".
        timeText.text = ts.Hours.ToString() + ":" + ts.Minutes.ToString() + ":" + ts.Seconds.ToString();
        adsNumText.text = Singleton<NumberShorten>.instance.OnNumberShorten(score * 5);

        // The ad button shows only for a nonzero reward and pops in from scale 0 after 0.5
        // seconds.
        if (score != 0)
        {
            adsBtn.gameObject.SetActive(true);
            adsBtn.transform.DOScale(0, 0.2f).From().SetEase(Ease.OutBack).SetDelay(0.5f);
        }

        takeBtn.transform.localScale = Vector3.zero;
        // The take button appears only after 2 seconds, giving time to see the ad offer first.
        takeBtn.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack).SetDelay(2);

        gameObject.SetActive(true);
        panel.localScale = Vector3.zero;
        panel.DOScale(1, 0.2f).SetEase(Ease.OutBack);
    }

    void OnClickAdsBtn()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        // Assigning the callback replaces any handler MainUI or ResPanel set earlier.
        Singleton<ADSManager>.instance.RewardGivenCallback = AdsRewardCallBack;
        Singleton<ADSManager>.instance.OnShowRewardAd("离线");
    }

    void OnClickTakeBtn()
    {
        if (score > 0)
        {
            Singleton<GameData>.instance.ChangeMoney(score);
            MonoSingleton<UIManager>.instance.PlayCoinParticle(10);
        }

        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        gameObject.SetActive(false);
        Singleton<SignSystem>.instance.Open();
    }

    void AdsRewardCallBack()
    {
        // The ad pays five times the reward, matching the amount Show displayed on the button.
        Singleton<GameData>.instance.ChangeMoney(score * 5);
        MonoSingleton<UIManager>.instance.PlayCoinParticle(50);
        gameObject.SetActive(false);
        // The score is cleared so a later take click cannot pay the reward a second time.
        score = 0;
        Singleton<SignSystem>.instance.Open();
    }
}
