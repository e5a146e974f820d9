/*
 * Handles a pickup being collected. Init must run first to find its child objects and collider;
 * the first Player-tagged trigger then hides the pickup, shows its effect and credits GameManager.
 */
using UnityEngine;

//可触发装饰品
public class PropItem : MonoBehaviour
{
    //触发区
    private GameObject item;
    //范围
    private GameObject area;
    //特效
    private GameObject effect;

    private BoxCollider coll;

    //触发类型
    private PropType type;

    public void Init(PropType type)
    {
        this.type = type;
        item = transform.Find("item").gameObject;
        area = transform.Find("Area").gameObject;
        effect = transform.Find("Effect").gameObject;
        coll = GetComponent<BoxCollider>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The collider is switched off first so one pickup cannot trigger twice.
            coll.enabled = false;
            item.SetActive(false);
            area.SetActive(false);
            effect.SetActive(true);
            Singleton<SoundManager>.instance.PlaySound("GetProp");
            switch (type)
            {
                case PropType.Speed://不触发
                    break;
                // A Money prop raises the multiplier through OnGetMuti, not the score. Speed does
                // nothing, and any other type throws.
                case PropType.Money:
                    MonoSingleton<GameManager>.instance.OnGetMuti();
                    break;
                case PropType.Diamond:
                    MonoSingleton<GameManager>.instance.OnGetDiamond();
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
