/*
 * Runs a merge board of slots on a UI canvas and writes slot contents to PlayerPrefs through
 * OnSaveData. Init finds the scene objects, loads sprites and builds slots from the saved layout.
 * It refills those slots from three parallel saved lists, then loads ComposeLevelManager. A drag
 * goes through OnInitDragItem, OnDragAndMoveDragItem and OnEndDragAndCheckCompose, which moves,
 * merges, swaps or removes the item, and each merge adds experience to ComposeLevelManager. Gifts
 * drop into the first empty slot showing a special sprite, and OnOpenGift turns them into a normal
 * item. raycastTarget is enabled while merge, swap and gift tweens run and disabled when they end.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ComposeManager : Singleton<ComposeManager>
{
    /// <summary>
    /// Found by the ComposeManager tag in Init; every child lookup and the pooled gift images hang
    /// off it.
    /// </summary>
    private Transform myTransform;
    
    /// <summary>
    /// Receives the list from OnGetItemData, which holds the normal item indices of occupied slots
    /// in slot order.
    /// </summary>
    public Action<List<int>> ComposeChangeCallBack = null;
    /// <summary>
    /// Receives the item index of an item dropped on the remove target, read before the slot is
    /// emptied.
    /// </summary>
    public Action<int> OnRemoveTerraceCallBack = null;
    
    //普通果树种类数量 
    private readonly int terraceSpriteCount = GameDefine.MaxPlayerCar;

    /// <summary>
    /// Sets how many special sprites are loaded and bounds the special index that OnFillSpecialItem
    /// accepts.
    /// </summary>
    private readonly int specialTerraceSpriteCount = 3;
    
    /// <summary>
    /// List position equals item index, because the sprites load by file names 0 to count - 1.
    /// Merging index n produces n + 1.
    /// </summary>
    public List<Sprite> terraceSprite = new List<Sprite>();
    private List<Sprite> specialTerraceSprite = new List<Sprite>();
    /// <summary>
    /// 果树显示区域
    /// </summary>
    private RectTransform composeItemRect;
    //初始位置（用于动画后归位）
    private Vector3 initComposeItemPos;
    
    /// <summary>
    /// 掉落物体缓存池
    /// </summary>
    private ObjectPool giftObjectPool;
    //不同种类布局，按几排数量计算
    private readonly List<List<Vector2>> TerracePos = new List<List<Vector2>>();
    private int terraceCount;
    
    /// <summary>
    /// 当前物品
    /// </summary>
    private Image dragItemImage;
    
    /// <summary>
    /// 被拖拽的输入区域
    /// </summary>
    [HideInInspector] public RectTransform myCanvasRectTransform = null;

    /// <summary>
    /// 当前输入区域
    /// </summary>
    private Image raycastTarget;
    
    /// <summary>
    /// Slot order matches the three saved lists, and OnSaveData finds a slot's entry with IndexOf.
    /// </summary>
    [HideInInspector] public List<Terrace> terraces = new List<Terrace>();//当前果树数据
    
    /// <summary>
    /// 掉落物品数量
    /// </summary>
    private int fallingGiftCount = 0;
    
    /// <summary>
    /// 中间合成动画显示
    /// </summary>
    private Image[] composeAniImages = new Image[2]; 
    /// <summary>
    /// Placed over the destination slot during a merge; its child images play the two-sided merge
    /// animation.
    /// </summary>
    private RectTransform composeAni;

    /// <summary>
    /// 可移除提示
    /// </summary>
    private Image removeValid;
    
    /// <summary>
    /// 合成动画偏移量
    /// </summary>
    private readonly float offestX = 130.0f;

    /// <summary>
    /// Must run before the other members, because it assigns the scene references and the slot list
    /// they use.
    /// </summary>
    public void Init()
    {
        //查找对象
        myTransform = GameObject.FindGameObjectWithTag("ComposeManager").transform;
        myCanvasRectTransform = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
        composeItemRect = myTransform.Find("composeItems").GetComponent<RectTransform>();
        raycastTarget = myTransform.Find("raycastTarget").GetComponent<Image>();
        composeAni = myTransform.Find("composeAni").GetComponent<RectTransform>();
        removeValid = myTransform.Find("remove/valid").GetComponent<Image>();
        removeValid.enabled = false;
        // Replaces the two-element array with the child images; the merge animation sends image 0
        // left and the next one right.
        composeAniImages = composeAni.GetComponentsInChildren<Image>();

        raycastTarget.enabled = false;

        // Remembered so the board shake in OnFillItem can snap back to it.
        initComposeItemPos = composeItemRect.anchoredPosition;
        
        dragItemImage = myTransform.Find("dragItem").GetComponent<Image>();
        dragItemImage.enabled = false;
        
        //初始化
        for (int i = 0; i < terraceSpriteCount; i++)
        {
            terraceSprite.Add(Resources.Load<Sprite>("ComposeResources/TerraceSprite/" + i));
        }
        for (int i = 0; i < specialTerraceSpriteCount; i++)
        {
            specialTerraceSprite.Add(Resources.Load<Sprite>("ComposeResources/SpecialTerraceSprite/" + i));
        }

        // The factory passed to the pool instantiates the fallGiftItem prefab under myTransform.
        giftObjectPool = new ObjectPool(() =>
        {
            return GameObject.Instantiate(Resources.Load<Image>("ComposeResources/fallGiftItem"),
                    myTransform);
        });
        
        //添加界面位置数据
        TerracePos.Add(new List<Vector2> {
            new Vector2(-185.0f,-150.0f),new Vector2(0f,-150.0f),new Vector2(185.0f,-150.0f),
            new Vector2(-95f,-330.0f),new Vector2(95f,-330.0f)
        });
        TerracePos.Add(new List<Vector2> {
            new Vector2(-225.0f,-100.0f),new Vector2(0f,-100.0f),new Vector2(225.0f,-100.0f),
            new Vector2(-225f,-300.0f),new Vector2(0f,-300.0f),new Vector2(225f,-300.0f)
        });
        TerracePos.Add(new List<Vector2> {
            new Vector2(-225.0f,-25.0f),new Vector2(0f,-25.0f),new Vector2(225.0f,-25.0f),
            new Vector2(-225f,-185.0f),new Vector2(0f,-185.0f),new Vector2(225f,-185.0f),
            new Vector2(0f,-350.0f)
        });
        TerracePos.Add(new List<Vector2> {
            new Vector2(-225.0f,-25.0f),new Vector2(0f,-25.0f),new Vector2(225.0f,-25.0f),
            new Vector2(-225f,-185.0f),new Vector2(0f,-185.0f),new Vector2(225f,-185.0f),
            new Vector2(115f,-350.0f),new Vector2(-115f,-350.0f)
        });
        TerracePos.Add(new List<Vector2> {
            new Vector2(-225.0f,-25.0f),new Vector2(0f,-25.0f),new Vector2(225.0f,-25.0f),
            new Vector2(-225f,-185.0f),new Vector2(0f,-185.0f),new Vector2(225f,-185.0f),
            new Vector2(-225f,-350.0f),new Vector2(0f,-350.0f),new Vector2(225f,-350.0f)
        });
        TerracePos.Add(new List<Vector2> {
            new Vector2(-272.0f,-25.0f),new Vector2(-91f,-25.0f),new Vector2(91f,-25.0f),new Vector2(272f,-25.0f),
            new Vector2(-272f,-185.0f),new Vector2(-91.0f,-185.0f),new Vector2(91f,-185.0f),new Vector2(272.0f,-185.0f),
            new Vector2(-91f,-350.0f),new Vector2(91f,-350.0f)
        });
        TerracePos.Add(new List<Vector2> {
            new Vector2(-272.0f,-25.0f),new Vector2(-91f,-25.0f),new Vector2(91f,-25.0f),new Vector2(272f,-25.0f),
            new Vector2(-272f,-185.0f),new Vector2(-91.0f,-185.0f),new Vector2(91f,-185.0f),new Vector2(272.0f,-185.0f),
            new Vector2(-185f,-350.0f),new Vector2(0f,-350.0f),new Vector2(185f,-350.0f)
        });
        TerracePos.Add(new List<Vector2> {
            new Vector2(-272.0f,-25.0f),new Vector2(-91f,-25.0f),new Vector2(91f,-25.0f),new Vector2(272f,-25.0f),
            new Vector2(-272f,-185.0f),new Vector2(-91.0f,-185.0f),new Vector2(91f,-185.0f),new Vector2(272.0f,-185.0f),
            new Vector2(-272f,-350.0f),new Vector2(-91f,-350.0f),new Vector2(91f,-350.0f),new Vector2(272.0f,-350.0f)
        });

        // Picks a layout saved by OnChangeTerraceCount. Layout k holds k + 5 slot positions, so
        // indices 0 to 7 give 5 to 12 slots.
        int posIndex = PlayerPrefs.GetInt("TerracePosIndex",0);

        // Saved per-slot state is restored, with the current empty lists as the fallback values.
        itemIndexData = PlayerPrefsX.GetIntArray("itemIndexData", itemIndexData);
        giftItemIndexData = PlayerPrefsX.GetIntArray("giftItemIndexData", giftItemIndexData);
        specialItemIndexData = PlayerPrefsX.GetIntArray("specialItemIndexData", specialItemIndexData);
        //初始化界面
        for (int i = 0; i < TerracePos[posIndex].Count; i++)
        {
            // Each position of the chosen layout gets a fresh slot instance under the board.
            Terrace t = GameObject.Instantiate(Resources.Load<Terrace>("ComposeResources/terrace"),composeItemRect);
            terraces.Add(t);
            terraces[i].Init(TerracePos[posIndex][i]);
            // Slots past the saved data get -1 in all three lists, which keeps the lists as long
            // as terraces. For saved slots a normal item wins over a gift, and a gift's
            // giftItemIndex is set before its special sprite is shown.
            if (i >= itemIndexData.Count)
            {
                itemIndexData.Add(-1);
                giftItemIndexData.Add(-1);
                specialItemIndexData.Add(-1);
            }
            else if (itemIndexData[i] != -1)
            {
                OnFillItem(itemIndexData[i], terraces[i]);
            }
            else if (specialItemIndexData[i] != -1)
            {
                terraces[i].giftItemIndex = giftItemIndexData[i];
                OnFillSpecialItem(specialItemIndexData[i],terraces[i]);
            }
        }
        
        // Level data is loaded last, after the board has been rebuilt.
        Singleton<ComposeLevelManager>.instance.InitData();
    }

    /// <summary>
    /// itemIndex is stored as the slot's giftItemIndex for OnOpenGift; specialItemIndex only picks
    /// the falling and resting sprite.
    /// </summary>
    public void OnFallGift(int specialItemIndex,int itemIndex)
    {
        Terrace giftTerrace = OnFindEmptyTerrace();
        // A full board drops the gift with no animation and no callback.
        if (null == giftTerrace)
        {
            return;
        }
        // Counting falls lets several gifts overlap; raycastTarget goes off only when the last one
        // lands.
        fallingGiftCount++;
        raycastTarget.enabled = true;
        Image targetGift = giftObjectPool.Get() as Image;
        targetGift.enabled = true;
        // Marked occupied at once, so another gift launched during the fall picks a different
        // slot.
        giftTerrace.isEmpty = false;
        Vector2 rectAnchoredPosition = giftTerrace.myRectTransform.anchoredPosition;
        // Starts at the slot's x with y set to the screen height in pixels, then falls to the
        // slot's y in 0.5 s.
        targetGift.rectTransform.anchoredPosition = new Vector2(rectAnchoredPosition.x,Screen.height);
        targetGift.sprite = specialTerraceSprite[specialItemIndex];
        targetGift.rectTransform.DOAnchorPosY(rectAnchoredPosition.y, 0.5f).SetAutoKill().
            OnComplete(() =>
            {
                targetGift.enabled = false;
                giftObjectPool.Remove(targetGift);
                giftTerrace.giftItemIndex = itemIndex;
                OnFillSpecialItem(specialItemIndex,giftTerrace);
                fallingGiftCount--;
                raycastTarget.enabled = fallingGiftCount != 0;
            });
    }

    //填充物品
    public  void OnFillItem(int index,Terrace selectTerrace = null)
    {
        // With a slot given, as Init does, the item goes there and no change callback fires.
        // Without one, the item goes to the first empty slot and ComposeChangeCallBack is raised
        // afterward, even when the board is full.
        if (index < 0 || index >= terraceSpriteCount)
        {
            Debug.LogError("填充物品有误");
            return;
        }
        bool isPlaySound = true;
        if (null == selectTerrace)
        {
            isPlaySound = false;
            selectTerrace = OnFindEmptyTerrace();
        }
        if (null != selectTerrace)
        {
            selectTerrace.OnFillItem(terraceSprite[index],index,-1);
        }
        else
        {
            //棋盘已满播放抖动
            composeItemRect.DOShakePosition(0.2f, 10, 50).
                SetAutoKill().SetEase(Ease.Linear).
                OnComplete(() =>
                {
                    // The 0.2 s shake can leave an offset, so the start position is restored
                    // exactly.
                    composeItemRect.anchoredPosition = initComposeItemPos;
                });
        }

        if (!isPlaySound)
        {
            OnDataChange();
        }
    }
    
    /// <summary>
    /// 改变格子数量
    /// </summary>
    public void OnChangeTerraceCount(int index)
    {
        // Existing slots move to the new positions in order, and missing ones are created with -1
        // data. The loop covers only the new layout's count, so slots beyond it are left as they
        // are. For example, going from layout 0 to layout 2 moves 5 slots and adds 2.
        PlayerPrefs.SetInt("TerracePosIndex",index);
        for (int i = 0; i < TerracePos[index].Count; i++)
        {
            if (i < terraces.Count)
            {
                terraces[i].myRectTransform.anchoredPosition = TerracePos[index][i];
            }
            else
            {
                Terrace t = GameObject.Instantiate(Resources.Load<Terrace>("ComposeResources/terrace"),composeItemRect);
                terraces.Add(t);
                terraces[i].Init(TerracePos[index][i]);
                itemIndexData.Add(-1);
                specialItemIndexData.Add(-1);
                giftItemIndexData.Add(-1);
            }
        }
    }

    public List<int> OnGetItemData()
    {
        List<int> itemData = new List<int>();
        // Slots whose itemIndex is -1 are skipped, so the result can be shorter than terraces and
        // drops slot positions.
        for (int i = 0; i < terraces.Count; i++)
        {
            if (terraces[i].itemIndex != -1)
            {
                itemData.Add(terraces[i].itemIndex);
            }
        }

        return itemData;
    }
    
    public void OnSaveData(Terrace targetTerrace,int itemIndex,int giftItemIndex,int specialItemIndex)
    {
        // Writes the slot's three values at its position in terraces, then saves all three lists
        // in full.
        int index = terraces.IndexOf(targetTerrace);
        this.itemIndexData[index] = itemIndex;
        this.giftItemIndexData[index] = giftItemIndex;
        this.specialItemIndexData[index] = specialItemIndex;
        PlayerPrefsX.SetIntArray("itemIndexData", this.itemIndexData);
        PlayerPrefsX.SetIntArray("giftItemIndexData", this.giftItemIndexData);
        PlayerPrefsX.SetIntArray("specialItemIndexData", this.specialItemIndexData);
    }

    //图形变化回调
    private void OnDataChange()
    {
        ComposeChangeCallBack?.Invoke(OnGetItemData());
    }
    
    /// <summary>
    /// Parallel per-slot lists where -1 means none: the normal item, the item a gift opens into,
    /// and the gift's special sprite index.
    /// </summary>
    private List<int> itemIndexData = new List<int>();
    private List<int> giftItemIndexData = new List<int>();
    private List<int> specialItemIndexData = new List<int>();
    
    

    private void OnFillSpecialItem(int index,Terrace selectTerrace)
    {
        // Out-of-range special indices are logged and ignored, leaving the slot unchanged.
        if (index < 0 || index >= specialTerraceSpriteCount)
        {
            Debug.LogError("填充特殊物品有误");
            return;
        }
        selectTerrace.OnFillItem(specialTerraceSprite[index],-1,index);
    }
    
    /// <summary>
    /// Scans in slot order, so gifts and auto-filled items land in the lowest-index empty slot.
    /// </summary>
    private Terrace OnFindEmptyTerrace()
    {
        for (int i = 0; i < terraces.Count; i++)
        {
            if (terraces[i].isEmpty)
            {
                return terraces[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Starts a drag by showing the dragged sprite, marking other slots that hold the same item
    /// index as merge targets, and showing the remove target.
    /// </summary>
    public void OnInitDragItem(Terrace targetTerrace,Sprite targetSprite,Vector2 targetPos)
    {
        dragItemImage.enabled = true;
        dragItemImage.sprite = targetSprite;
        OnCheckAllowCompose(targetTerrace);
        removeValid.enabled = true;
        dragItemImage.rectTransform.anchoredPosition = targetPos;
    }

    public void OnDragAndMoveDragItem(Vector2 targetPos)
    {
        dragItemImage.rectTransform.anchoredPosition = targetPos;
    }

    public void OnOpenGift(Terrace targetTerrace)
    {
        targetTerrace.OnEmptyItem(true);
        // giftItemIndex indexes terraceSprite here, so it must be a valid normal item index.
        targetTerrace.OnFillItem(terraceSprite[targetTerrace.giftItemIndex], targetTerrace.giftItemIndex, -1);
        targetTerrace.ShowParticle();
        Singleton<SoundManager>.instance.PlaySound("GetCar");
        OnDataChange();
    }

    /// <summary>
    /// Receives the merged slot and its new item index once the merge animation ends.
    /// </summary>
    public Action<Terrace,int> OnComposeAction = null;
    /// <summary>
    /// targetGameObject is the object under the drop: null, a slot child named panel, the remove
    /// target named valid, or anything else. Merge markers and the remove target are hidden first
    /// in every case.
    /// </summary>
    public void OnEndDragAndCheckCompose(GameObject targetGameObject,Terrace targetTerrace)
    {
        removeValid.enabled = false;
        OnCheckAllowCompose();
        
        if (null == targetGameObject)
        {
            dragItemImage.enabled = false;
            targetTerrace.OnFadeTerrace(1f);
            return;
        }
        if (targetGameObject.transform.name.Equals("panel"))
        {
            // The panel's parent carries the Terrace.
            Terrace composeTerrace = targetGameObject.transform.parent.GetComponent<Terrace>();
            //合成的目标空白区域为空
            if (composeTerrace.isEmpty)
            {
                // Dropping on an empty slot moves the item across.
                composeTerrace.OnFillItem(terraceSprite[targetTerrace.itemIndex],targetTerrace.itemIndex,-1);
                targetTerrace.OnEmptyItem(true);
                dragItemImage.enabled = false;
            }
            //相同物品进行合成
            else if (composeTerrace.itemIndex == targetTerrace.itemIndex && composeTerrace != targetTerrace && targetTerrace.itemIndex + 1 < terraceSpriteCount)
            {
                dragItemImage.enabled = false;
                int targetIndex = targetTerrace.itemIndex + 1;
                raycastTarget.enabled = true;
                // Both images start over the destination and tween 130 units out and back, 0.1 s
                // each way; only image 0's completion finishes the merge.
                composeAni.anchoredPosition = composeTerrace.myRectTransform.anchoredPosition;
                for (int i = 0; i < composeAniImages.Length; i++)
                {
                    composeAniImages[i].enabled = true;
                    composeAniImages[i].sprite = terraceSprite[targetTerrace.itemIndex];
                    var composeTweener = composeAniImages[i].rectTransform.DOAnchorPosX(offestX * (i == 0 ? -1 : 1),
                        0.1f).SetLoops(2, LoopType.Yoyo).SetAutoKill().SetEase(Ease.OutQuad);
                    if (i == 0)
                    {
                        composeTweener.OnComplete(() =>
                        {
                            raycastTarget.enabled = false;
                            composeAniImages[0].enabled = false;
                            composeAniImages[1].enabled = false;
                            // The new item, particle, change callback, experience and feedback all
                            // wait for the animation, about 0.2 s after the drop. OnAddExp reads
                            // the destination's index after this refill.
                            composeTerrace.OnFillItem(terraceSprite[targetIndex],targetIndex,-1);
                            composeTerrace.ShowParticle();
                            OnDataChange();
                            //水果合成声效，处理，还有收获的声音
                            Singleton<ComposeLevelManager>.instance.OnAddExp(composeTerrace.itemIndex);
                            Singleton<PhonePluginHelper>.instance.OnVibrate(3, -1, 0);
                            Singleton<SoundManager>.instance.PlaySound("GetCar");
                            OnComposeAction?.Invoke(composeTerrace,targetIndex);
                        });
                    }
                }
                // The source is emptied and the destination item hidden right away, so the
                // animation plays over blank slots.
                targetTerrace.OnEmptyItem(true);
                composeTerrace.OnHideItem();
            }
            else if (composeTerrace == targetTerrace)
            {
                // Dropping on the starting slot just restores it.
                dragItemImage.enabled = false;
                targetTerrace.OnFadeTerrace(1f);
            }
            //堆放，交换
            else
            {
                raycastTarget.enabled = true;
                // The destination's indices are captured before it is overwritten, because the
                // tween's completion refills the source with them.
                int tweenItemIndex = composeTerrace.itemIndex;
                int tweenSpecialItemIndex = composeTerrace.specialItemIndex;
                if (composeTerrace.itemIndex == -1)
                {
                    // A displaced gift takes its giftItemIndex with it to the source slot.
                    dragItemImage.sprite = specialTerraceSprite[composeTerrace.specialItemIndex];
                    targetTerrace.giftItemIndex = composeTerrace.giftItemIndex;
                    composeTerrace.giftItemIndex = -1;
                }
                else
                {
                    dragItemImage.sprite = terraceSprite[composeTerrace.itemIndex];
                }
                composeTerrace.OnFillItem(terraceSprite[targetTerrace.itemIndex],targetTerrace.itemIndex,-1);
                targetTerrace.OnHideItem();
                // The drag image switches to the displaced sprite and flies back to the source
                // slot in 0.3 s.
                dragItemImage.rectTransform.DOAnchorPos(targetTerrace.myRectTransform.anchoredPosition,0.3f).SetAutoKill().
                    OnComplete(() =>
                    {
                        dragItemImage.enabled = false;
                        targetTerrace.OnFillItem(dragItemImage.sprite, tweenItemIndex, tweenSpecialItemIndex);
                        raycastTarget.enabled = false;
                    } );
            }
        }
        else if (targetGameObject.transform.name.Equals("valid"))
        {
            // The callback gets the index before the slot is emptied; the remove panel then
            // pulses.
            OnRemoveTerraceCallBack?.Invoke(targetTerrace.itemIndex);
            targetTerrace.OnEmptyItem(true);
            dragItemImage.enabled = false;
            OnDataChange();
            OnCommonPanelTween(removeValid.transform.parent);
        }
        else
        {
            dragItemImage.enabled = false;
            targetTerrace.OnFadeTerrace(1f);
        }
    }

    public void OnCommonPanelTween(Transform target,float time = 0.3f)
    {
        // Shrinks to 80% and springs back over the given time, so scale 1 goes from 0.8 back to 1.
        // The completion then sets the exact original scale.
        var preData = target.localScale;
        target.localScale *= 0.8f;
        target.DOScale(preData, time).SetEase(Ease.OutElastic).SetAutoKill().OnComplete(() =>
        {
            target.localScale = preData;
        });
    }

    private void OnCheckAllowCompose(Terrace terrace = null)
    {
        // With null, every marker is hidden. With a slot, only matching markers are turned on and
        // the rest are left as they were, so the null call at drop end is what clears them.
        for (int i = 0; i < terraces.Count; i++)
        {
            if (null == terrace)
            {
                terraces[i].validGameObject.SetActive(false);
            }
            else if(terraces[i].itemIndex == terrace.itemIndex && terraces[i] != terrace)
            {
                terraces[i].validGameObject.SetActive(true);
            }
        }
    }
        
    public int GetEmptyTerraceCount()
    {
        // Slots reserved by a falling gift are not counted, since OnFallGift clears isEmpty when
        // the gift is launched.
        int count = 0;
        for (int i = 0; i < terraces.Count; i++)
        {
            if (terraces[i].isEmpty)
            {
                count++;
            }
        }

        return count;
    }

    public bool HadEmptyTerrace()
    {
        return OnFindEmptyTerrace() != null;
    }
}
