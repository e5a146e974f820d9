/*
 * Runs the in-game HUD: the left and right steering triggers, the money, diamond, multiplier and
 * hit counters, and a timed car-explosion button. Init caches child widgets by path, wires the
 * steering presses to the player's turns and listens for GAME_ENTER_ROAD, which hides the steering
 * triggers until Open shows them again. StartCountDownCarBoom shows the explosion button and ticks
 * a countdown every 0.02 seconds; either the countdown reaching zero or a tap on the button
 * triggers GameManager.OnPlayerCarBoom. Refresh rereads the current totals from GameManager.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using System.Text;

public class GamePanel : MonoBehaviour
{
    Transform tran;
    Button boomBtn;
    Image boomCdImg;
    OnButtonPressed leftTrigger;
    OnButtonPressed righTrigger;
    Text getMoneyText;
    Text getDiamondText;
    Text mutiText;
    Text hitText;

    /// <summary>
    /// Remaining explosion time in seconds; reset to GameDefine.BoomCd at each start, so the fill
    /// image shows the remaining fraction.
    /// </summary>
    float boomCd = GameDefine.BoomCd;
    /// <summary>
    /// One shared builder, cleared before each label, for composing the "+" prefixed texts in
    /// Refresh.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    public void Init()
    {
        tran = transform;
        leftTrigger = tran.Find("Left").GetComponent<OnButtonPressed>();
        righTrigger = tran.Find("Right").GetComponent<OnButtonPressed>();
        leftTrigger.OnBtnPress += OnLeftPointerDown;
        righTrigger.OnBtnPress += OnRightPointerDown;

        boomBtn = tran.Find("BoomBtn").GetComponent<Button>();
        boomBtn.onClick.AddListener(OnClickBoom);
        boomCdImg = tran.Find("BoomBtn/cdImg").GetComponent<Image>();
        getMoneyText = tran.Find("GetMoney/Text").GetComponent<Text>();
        getDiamondText = tran.Find("GetDiamond/Text").GetComponent<Text>();
        mutiText = tran.Find("GetMoney/muti/num").GetComponent<Text>();

        hitText = tran.Find("Hit/Text").GetComponent<Text>();


        EventSystem.Register(EventDefine.GAME_ENTER_ROAD, OnCarEnterRoad);

        gameObject.SetActive(false);
    }

    public void Open()
    {
        // Money shows "+0" right away; Refresh below then overwrites it with the shortened current
        // score.
        getMoneyText.text = "+0";
        righTrigger.gameObject.SetActive(true);
        leftTrigger.gameObject.SetActive(true);
        Refresh();
        tran.gameObject.SetActive(true);
    }

    public void Close()
    {
        tran.gameObject.SetActive(false);
    }

    private void OnCarEnterRoad(object obj)
    {
        righTrigger.gameObject.SetActive(false);
        leftTrigger.gameObject.SetActive(false);
    }

    //按下方向按钮，向左转
    void OnLeftPointerDown()
    {
        MonoSingleton<GameManager>.instance.Player.TurnLeft();
    }

    //按下方向按钮，向右转
    void OnRightPointerDown()
    {
        MonoSingleton<GameManager>.instance.Player.TurnRight();
    }

    //开始蓄力爆炸
    public void StartCountDownCarBoom()
    {
        boomCdImg.fillAmount = 1;
        boomCd = GameDefine.BoomCd;
        boomBtn.gameObject.SetActive(true);
        // First tick comes after 0.5 s, then every 0.02 s of scaled time; the method is looked up
        // by name, so renaming CountDownCarBoom breaks it silently.
        InvokeRepeating("CountDownCarBoom", 0.5f, 0.02f);
    }

    //取消蓄力
    public void CancleCountDownCarBoom()
    {
        CancelInvoke("CountDownCarBoom");
        boomBtn.gameObject.SetActive(false);
    }

    //爆炸倒计时
    private void CountDownCarBoom()
    {
        boomCd -= 0.02f;
        // Clamping to exactly 0 is what lets the equality test below succeed, since repeated float
        // subtraction rarely lands on zero.
        boomCd = boomCd < 0 ? 0 : boomCd;
        // Fill drains from 1 to 0 in step with the remaining time.
        boomCdImg.fillAmount = boomCd / GameDefine.BoomCd;
        if (boomCd == 0)
        {
            CancleCountDownCarBoom();
            MonoSingleton<GameManager>.instance.OnPlayerCarBoom();
        }

    }


    //点击爆炸
    private void OnClickBoom()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        // The countdown is stopped first so the timed explosion cannot fire a second
        // OnPlayerCarBoom after the tap.
        CancleCountDownCarBoom();
        boomBtn.gameObject.SetActive(false);
        MonoSingleton<GameManager>.instance.OnPlayerCarBoom();
    }


    public void Refresh()
    {
        sb.Clear();
        // Score is shortened through NumberShorten, while diamonds below are shown in full.
        sb.Append("+").Append(Singleton<NumberShorten>.instance.OnNumberShorten(MonoSingleton<GameManager>.instance.Score));
        getMoneyText.text = sb.ToString();


        sb.Clear();
        sb.Append("+").Append(MonoSingleton<GameManager>.instance.Diamond.ToString());
        getDiamondText.text = sb.ToString();

        sb.Clear();
        // Multiplier is shown as a percentage, such as "+20%" for Muti 20.
        sb.Append("+").Append(MonoSingleton<GameManager>.instance.Muti).Append("%");
        mutiText.text = sb.ToString();

        hitText.text = MonoSingleton<GameManager>.instance.HitCount.ToString();
    }


}
