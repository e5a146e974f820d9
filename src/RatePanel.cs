/*
 * Rate prompt: the yes button and the Xinxin button both call ToMarket on the phone plugin helper
 * and hide the panel, while no closes it. Init hooks the buttons and starts the panel hidden.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RatePanel : MonoBehaviour
{
    private Transform bgTran;
    private Button yesBtn;
    private Button noBtn;
    private Button xinBtn;

    public void Init()
    {
        bgTran = transform.Find("Bg");
        yesBtn = bgTran.Find("YesBtn").GetComponent<Button>();
        noBtn = bgTran.Find("NoBtn").GetComponent<Button>();
        xinBtn = bgTran.Find("Xinxin").GetComponent<Button>();

        yesBtn.onClick.AddListener(OnYesClick);
        xinBtn.onClick.AddListener(OnYesClick);
        noBtn.onClick.AddListener(Close);
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        bgTran.localScale = Vector3.zero;
        bgTran.DOScale(1, 0.5f);
    }

    public void Close()
    {
        bgTran.DOScale(0, 0.5f);
        gameObject.SetActive(false);
    }

    private void OnYesClick()
    {
        Singleton<SoundManager>.instance.PlaySound("BtnClick");
        Singleton<PhonePluginHelper>.instance.ToMarket();
        // Hidden directly, without the scale tween that Close starts.
        gameObject.SetActive(false);
    }
}
