/*
 * Plays a UI coin burst in which every child RectTransform is a coin. Each coin starts at center,
 * scatters to a random nearby point, then flies to target and hides. The coin list is built once
 * in Awake, so coins added later are never animated. The callback runs when coin 0 arrives.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CoinEffect : MonoBehaviour
{
    //金币扩散范围
    private float offsetX = 150f, offsetY = 150f;
    public Vector3 center;
    public Vector3 target;
    private RectTransform[] coinTrans;

    private void Awake()
    {
        List<RectTransform> rectTransforms = new List<RectTransform>();
        transform.GetComponentsInChildren<RectTransform>(rectTransforms);
        foreach (var item in rectTransforms)
        {
            // GetComponentsInChildren also returns this object itself. Dropping the entry with its
            // name leaves only the coins.
            if (item.name == name)
            {
                rectTransforms.Remove(item);
                break;
            }
        }
        coinTrans = rectTransforms.ToArray();
        
    }

    public void Play(System.Action callBack)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < coinTrans.Length; i++)
        {
            int idx = i;
            coinTrans[idx].gameObject.SetActive(true);
            coinTrans[idx].localPosition = center;
            coinTrans[idx].DOLocalMove(RandomPos(), 0.5f).OnComplete(delegate ()
            {
                coinTrans[idx].DOLocalMove(target, 0.5f).OnComplete(() =>
                {
                    coinTrans[idx].gameObject.SetActive(false);
                    if (idx == 0)
                    {
                        callBack();
                    }
                });
            });
        }
    }


    Vector3 RandomPos()
    {
        // Each coin lands within ±150 units of center on both axes, and z is always 0.
        float x = center.x + Random.Range(-offsetX, offsetX);
        float y = center.y + Random.Range(-offsetY, offsetY);

        return new Vector3(x, y, 0);
    }
}
