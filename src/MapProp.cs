/*
 * Scatters up to eight pickups across the map when it starts, parented to this object so they stay
 * with it.
 */
using UnityEngine;

//地图装饰品
public class MapProp : MonoBehaviour
{
    Transform tran;

    private void Awake()
    {
        tran = transform;
    }

    private void Start()
    {
        // Props sit at x = -90, -80 and so on up to -20, with a random z between -8 and 8. A roll
        // from 0 to 10 leaves about 20% of slots empty, makes 70% coins (roll above 2 and up to 9)
        // and 10% diamonds.
        for (int i = 0; i < 8; i++)
        {
            float posX = (-90 + i * 10);
            float posZ = (Random.Range(8f, -8f));
            float type = Random.Range(0f, 10f);
            if (type <= 2)
            {
                //不生成
            }
            else if (type > 2 && type <= 9)
            {
                //钱
                GameObject coin = Instantiate(Resources.Load<GameObject>("Prefabs/Prop/PropCoin"), new Vector3(posX, 0, posZ), Quaternion.identity, tran);
                coin.GetComponent<PropItem>().Init(PropType.Money);
            }
            else
            {
                //钻石
                GameObject diamond = Instantiate(Resources.Load<GameObject>("Prefabs/Prop/PropDiamond"), new Vector3(posX, 0, posZ), Quaternion.identity, tran);
                diamond.GetComponent<PropItem>().Init(PropType.Diamond);
            }
        }
    }
}
