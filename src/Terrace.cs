/*
 * Runs one board cell that shows an item sprite with its level and income, and passes pointer
 * input on to ComposeManager. Init must run before anything else: it caches child objects by path,
 * hooks the EvenTriggerCall callbacks once, and clears the cell without saving. OnFillItem and
 * OnEmptyItem set itemIndex and specialItemIndex, work out itemType from them, and report the new
 * state through ComposeManager.OnSaveData. A press either opens a gift or money reward, or starts
 * a drag ghost. Drag moves the ghost, and a plain tap or a drag release asks ComposeManager to
 * check for a merge with whatever is under the pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Text;

public class Terrace : MonoBehaviour
{
    /// <summary>
    /// -1 means there is no regular item. Otherwise the level shown is itemIndex + 1.
    /// </summary>
    [HideInInspector]
    public int itemIndex = -1;
    /// <summary>
    /// Not changed in this class. Fill and empty only pass it through to OnSaveData.
    /// </summary>
    [HideInInspector]
    public int giftItemIndex = -1;
    /// <summary>
    /// -1 means no special item. GetItemType maps 0 and 1 to Gift and 2 to Money.
    /// </summary>
    [HideInInspector]
    public int specialItemIndex = -1;

    private Transform myTansform;
    [HideInInspector]
    public RectTransform myRectTransform;
    [HideInInspector]
    public GameObject validGameObject;
    private Image itemImage;
    private Image levelImage;
    private Text levelText;
    private EvenTriggerCall myEvenTriggerCall;
    [HideInInspector]
    public bool isEmpty;
    private ItemType itemType;
    private bool isBeginDrag;
    private Text incomeText;
    private GameObject paticle;
    public void Init(Vector2 pos)
    {

        // The ?? keeps the transform cached by an earlier Init when Init runs again.
        myTansform = myTansform ?? transform;
        myRectTransform = myTansform.GetComponent<RectTransform>();
        validGameObject = myTansform.Find("valid").gameObject;
        itemImage = myTansform.Find("item").GetComponent<Image>();
        levelImage = itemImage.transform.Find("level").GetComponent<Image>();
        levelText = levelImage.transform.Find("text").GetComponent<Text>();
        myRectTransform.anchoredPosition = pos;
        // Hooks the callbacks only once, so calling Init again does not add a second
        // EvenTriggerCall.
        if (myEvenTriggerCall == null)
        {
            myEvenTriggerCall = myEvenTriggerCall ?? myTansform.gameObject.AddComponent<EvenTriggerCall>();
            myEvenTriggerCall.OnBeginDragCallBack = OnBeginDrag;
            myEvenTriggerCall.OnDragCallBack = OnDrag;
            myEvenTriggerCall.OnEndDragCallBack = OnEndDrag;
            myEvenTriggerCall.OnPointerDownCallBack = OnPointerDown;
            myEvenTriggerCall.OnPointerUpCallBack = OnPointerUp;
        }
        incomeText = myTansform.Find("item/IncomeText").GetComponent<Text>();
        paticle = myTansform.Find("Particle").gameObject;
        // Passing false clears the cell on setup without writing save data.
        OnEmptyItem(false);
    }
    private StringBuilder sb = new StringBuilder();
    /// <summary>
    /// 填充格子
    /// </summary>
    public void OnFillItem(Sprite targetSprite, int itemIndex, int specialItemIndex)
    {
        // Restores full opacity, which OnPointerDown may have lowered to 0.5.
        OnFadeTerrace(1);
        itemImage.gameObject.SetActive(true);
        itemImage.sprite = targetSprite;
        this.itemIndex = itemIndex;
        this.specialItemIndex = specialItemIndex;
        // Only regular items show income. Special items keep it hidden.
        incomeText.gameObject.SetActive(itemIndex > -1);
        if (itemIndex > -1)
        {
            levelImage.gameObject.SetActive(true);
            levelText.text = (itemIndex + 1).ToString();
            // Shows three times GetCarIncome(itemIndex), shortened. For example, itemIndex 2 shows
            // level "3" and income for index 2 times 3.
            incomeText.text = "+" + NumberShorten.instance.OnNumberShorten(PlayerData.instance.GetCarIncome(itemIndex) * 3);
        }
        // Must come after both indices are set, because GetItemType reads them.
        itemType = GetItemType();
        isEmpty = false;
        ComposeManager.instance.OnCommonPanelTween(itemImage.transform);
        ComposeManager.instance.OnSaveData(this, this.itemIndex, giftItemIndex, specialItemIndex);
    }
    /// <summary>
    /// 清空格子
    /// </summary>
    public void OnEmptyItem(bool isSaveData = true)
    {
        itemIndex = -1;
        specialItemIndex = -1;
        validGameObject.SetActive(false);
        // Hiding the item also hides IncomeText, since it sits under "item".
        itemImage.gameObject.SetActive(false);
        levelImage.gameObject.SetActive(false);
        isEmpty = true;
        if (isSaveData)
        {
            // giftItemIndex is not reset and is saved as it stands.
            ComposeManager.instance.OnSaveData(this, this.itemIndex, this.giftItemIndex, specialItemIndex);
        }
        itemType = ItemType.Empty;
    }
    /// <summary>
    /// Only hides the visuals. The indices, isEmpty and itemType stay as they are.
    /// </summary>
    public void OnHideItem()
    {
        validGameObject.SetActive(false);
        itemImage.gameObject.SetActive(false);
        levelImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// 屏幕坐标转UI坐标
    /// </summary>
    public Vector2 pointerToUIVector2(PointerEventData pointerEventData)
    {
        Vector2 pos = Vector2.zero;
        // Converts the screen point into local coordinates of the canvas rect, using the camera of
        // the event.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(ComposeManager.instance.myCanvasRectTransform, pointerEventData.position, pointerEventData.enterEventCamera, out pos);
        return pos;
    }

    /// <summary>
    /// 按下格子
    /// </summary>
    public void OnPointerDown(PointerEventData pointerEventData)
    {
        // Special items act right away on press. A money item is cleared first, and then the
        // reward falls.
        if (specialItemIndex > -1)
        {
            if (itemType.Equals(ItemType.Gift))
            {
                ComposeManager.instance.OnOpenGift(this);
            }
            else if (itemType.Equals(ItemType.Money))
            {
                OnEmptyItem();
                RewardSystem.instance.FallGiftMoneyReward();
            }
        } 
        if (itemIndex > -1)
        {
            // Dims the cell to 0.5 while a drag ghost follows the pointer.
            OnFadeTerrace(0.5f);
            ComposeManager.instance.OnInitDragItem(this, itemImage.sprite, pointerToUIVector2(pointerEventData));
        }
    }
    /// <summary>
    /// 抬起
    /// </summary>
    public void OnPointerUp(PointerEventData pointerEventData)
    {
        if (itemIndex == -1)
            return;
        // During a drag the flag is still set at pointer up, so only OnEndDrag runs the merge
        // check and it does not run twice.
        if (!isBeginDrag)
            ComposeManager.instance.OnEndDragAndCheckCompose(pointerEventData.pointerCurrentRaycast.gameObject, this);
        // Plays on every release over a cell that holds an item, whether or not it was dragged.
        SoundManager.instance.PlaySound("BtnClick");
    }
    /// <summary>
    /// 开始拖动
    /// </summary>
    public void OnBeginDrag(PointerEventData pointerEventData)
    {
        if (itemIndex == -1)
            return;
        isBeginDrag = true;
    }
    /// <summary>
    /// 拖动中
    /// </summary>
    public void OnDrag(PointerEventData pointerEventData)
    {
        if (itemIndex == -1)
            return;
        ComposeManager.instance.OnDragAndMoveDragItem(pointerToUIVector2(pointerEventData));
    }
    /// <summary>
    /// 结束拖动
    /// </summary>
    public void OnEndDrag(PointerEventData pointerEventData)
    {
        if (itemIndex == -1)
            return;
        ComposeManager.instance.OnEndDragAndCheckCompose(pointerEventData.pointerCurrentRaycast.gameObject, this);
        isBeginDrag = false;
    }
    /// <summary>
    /// 设置图片透明度
    /// </summary>
    public void OnFadeTerrace(float value)
    {
        // Changes only the alpha and keeps each colour's RGB.
        Color color = itemImage.color;
        itemImage.color = new Color(color.r, color.g, color.b, value);
        color = levelImage.color;
        levelImage.color = new Color(color.r, color.g, color.b, value);
        color = levelText.color;
        levelText.color = new Color(color.r, color.g, color.b, value);
    }
    public void ShowParticle()
    {
        // Turned on here but never turned off in this class.
        paticle.SetActive(true);
    }

    private ItemType GetItemType()
    {
        if (specialItemIndex != -1)
        {
            if (specialItemIndex == 0 || specialItemIndex == 1)
            {
                return ItemType.Gift;
            }
            if (specialItemIndex == 2)
            {
                return ItemType.Money;
            }
            // Any other special index, such as 3, counts as Empty.
            return ItemType.Empty;
        }
        if (itemIndex > -1)
            return ItemType.Item;
        return ItemType.Empty;
    }
    
}
