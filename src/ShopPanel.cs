/*
 * Builds one ShopItem per car index from a prefab and slides the panel in and out with DOTween.
 * Every Open refreshes all items and counts opens; closing after at least two opens at CarLevel 6
 * or more shows an interstitial ad and resets the count.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPanel : MonoBehaviour
{
    private List<ShopItem> itemList = new List<ShopItem>();
    private RectTransform bg;
    private Button closeBtn;
    private ScrollRect scroll;
    private int count;

    public void Init()
    {
        bg = transform.Find("BG").GetComponent<RectTransform>();
        closeBtn = transform.Find("BG/Close").GetComponent<Button>();
        closeBtn.onClick.AddListener(Close);
        scroll = transform.Find("BG/Scroll").GetComponent<ScrollRect>();
        Transform parent = transform.Find("BG/Scroll/View/Content");
        for (int i = 0; i < GameDefine.MaxPlayerCar; i++)
        {
            ShopItem item = Instantiate(Resources.Load<GameObject>("Prefabs/ShopItem"), parent).GetComponent<ShopItem>();
            item.Init(i);
            itemList.Add(item);
        }
        // Starts off-screen at the same y that Close slides back to.
        bg.anchoredPosition = new Vector2(0, -500);
        gameObject.SetActive(false);
    }

    public void Open()
    {
        RefreshShop();
        bg.DOAnchorPosY(450, 0.4f).SetEase(Ease.OutBack);
        gameObject.SetActive(true);
        // Normalized 1 is the top of the list; each CarLevel above 3 moves the view down by one
        // MaxPlayerCar-th of the scroll range.
        scroll.verticalNormalizedPosition = 1 - ((PlayerData.instance.CarLevel - 3) * 1f / GameDefine.MaxPlayerCar);
        count++;
    }

    public void Close()
    {
        SoundManager.instance.PlaySound("BtnClick");
        bg.DOAnchorPosY(-500, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // Deactivated in OnComplete so the slide finishes before the panel disappears.
            gameObject.SetActive(false);
            if (PlayerData.instance.CarLevel >= 6 && count >= 2)
            {
                ADSManager.instance.OnShowInterstitialAd("关闭商店");
                count = 0;
            }
        });
    }

    private void RefreshShop()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].RefreshItem();
        }
    }
}
