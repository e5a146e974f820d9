/*
 * Runs a three-step tutorial overlay whose steps all point one shared Guide at their own button
 * image. Init wires the three step panels and starts the first step, whose button calls
 * GameManager.GameReady. ToLeadMainBuy starts the purchase step, which needs two clicks, each
 * invoking MainBuyAction, before the drag step begins. A pointer-down on the drag button ends the
 * tutorial and starts falling gifts of every type.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LeadSystem : MonoSingleton<LeadSystem>
{
    /// <summary>
    /// 引导
    /// </summary>
    private Guide guide;

    /// <summary>
    /// Clicks still needed in the purchase step; set back to 2 each time ToLeadMainBuy runs.
    /// </summary>
    private int buyCount = 2;


    private Transform mainGo;
    private Button mainGOBtn;
    
    private Transform mainBuy;
    private Button buyBtn;

    public Action MainBuyAction;

    private Transform mainDrag;
    private EventTrigger dragBtn;

    public bool isLead;

    private void Awake()
    {
        _instance = this;

        // Kept hidden until Init has found and wired the step panels.
        this.gameObject.SetActive(false);
    }

    public void Init()
    {
        guide = transform.Find("Guide").GetComponent<Guide>();

        mainGo = transform.Find("MainGo");
        //初次生成主板车
        mainGOBtn = mainGo.Find("Btn").GetComponent<Button>();
        mainGOBtn.onClick.AddListener(OnClickMainGo);

        mainBuy = transform.Find("MainBuy");
        //引导购买
        buyBtn = mainBuy.Find("Btn").GetComponent<Button>();
        buyBtn.onClick.AddListener(OnClickBuyBtn);

        mainDrag = transform.Find("MainDrag");
        //引导拖拽
        dragBtn = mainDrag.Find("Btn").GetComponent<EventTrigger>();
        dragBtn.AddTrigger(EventTriggerType.PointerDown, OnClickDrag);

        this.gameObject.SetActive(true);

        ToLeadMainGo();
    }

    private void ToLeadMainGo()
    {
        isLead = true;

        // The target is set before Show so the guide marks this step's button.
        guide.target = mainGOBtn.image;

        mainGo.gameObject.SetActive(true);

        guide.Show();
    }

    private void OnClickMainGo()
    {
        // The button is never re-enabled here, so GameReady runs at most once from it.
        mainGOBtn.interactable = false;

        Singleton<SoundManager>.instance.PlaySound("BtnClick");

        guide.gameObject.SetActive(false);

        MonoSingleton<GameManager>.instance.GameReady();

        mainGo.gameObject.SetActive(false);
    }

    /// <summary>
    /// 引导购买
    /// </summary>
    public void ToLeadMainBuy()
    {
        isLead = true;
        
        Debug.Log("引导购买");

        buyCount = 2;

        guide.target = buyBtn.image;

        mainBuy.gameObject.SetActive(true);

        guide.Show();
    }

    private void OnClickBuyBtn()
    {
        buyCount--;

        MainBuyAction?.Invoke();

        // With buyCount 2, the first click leaves 1 and shows the guide again; the second leaves 0
        // and moves on to the drag step.
        if (buyCount <= 0)
        {
            Debug.Log(buyCount);

            guide.gameObject.SetActive(false);
            mainBuy.gameObject.SetActive(false);
            ToLeadDrag();
        }
        else
        {
            guide.Show();
        }
    }


    private void ToLeadDrag()
    {
        isLead = true;

        guide.target = dragBtn.GetComponent<Image>();

        mainDrag.gameObject.SetActive(true);

        guide.Show();

    }

    private void OnClickDrag(BaseEventData arg0)
    {
        // isLead stays true from the first step until this point.
        isLead = false;

        guide.gameObject.SetActive(false);
        mainDrag.gameObject.SetActive(false);

        MonoSingleton<RewardSystem>.instance.StartFallGift(GiftType.ALL);
    }



}
