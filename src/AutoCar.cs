/*
 * A traffic car that InitCar resets each time it is placed, driving along the world z axis in a
 * direction chosen from its yaw. A hit from the player or another car turns off auto-driving, pays
 * a reward once per contact while the game is playing, plays a bang sound that rises with the hit
 * count, and sets the car on fire after enough hits. A bomb hit pays the reward with an x2 label,
 * throws the car and sets it on fire. When the car enters an OverMap trigger, it passes itself to
 * the callback given in InitCar.
 */
using UnityEngine;
using System.Text;
using System;

public class AutoCar : CarBase
{
    [UnityEngine.Serialization.FormerlySerializedAs("baseScore")]
    [SerializeField]
    [Header("分数")]
    private int baseScore;
    private double money;
    Action<AutoCar> callBack;
    public Material[] materialArray;
    private int cashCount;
    public void InitCar(CarType type, Vector3 pos, Quaternion quaternion, Action<AutoCar> callBack)
    {
        this.Type = type;
        // The reward is baseScore times CarshMoneyBase, rounded half away from zero, with a floor
        // of 2. For example, 3 × 1.5 = 4.5 rounds to 5, and 1 × 0.4 rounds to 0 and is raised to
        // 2.
        money = (double)Math.Round((decimal)(baseScore  * Singleton<GameData>.instance.CarshMoneyBase), 0, MidpointRounding.AwayFromZero);
        money = money < 2 ? 2 : money;

        // These fields are cleared because the same car object can be set up again after an
        // earlier run.
        isFire = false;
        fireTran.gameObject.SetActive(false);
        cashCount = 0;
        onRoad = true;
        speed = 60f;

        // The old velocity is cleared so the previous motion does not carry over into the new
        // placement.
        rigid.velocity = Vector3.zero;
        tran.position = pos;
        tran.rotation = quaternion;
        this.callBack = callBack;

        // This must come after the rotation is set, because the direction is read from
        // eulerAngles.
        SetMoveDir();
    }

    void SetMoveDir()
    {
        // Only a yaw of exactly 90 gives Vector3.back; any other yaw drives the car along +z.
        if (tran.eulerAngles.y == +90)
        {
            MoveDir = Vector3.back;
        }
        else
        {
            MoveDir = Vector3.forward;
        }
    }

    /// <summary>
    /// 奖励文本
    /// </summary>
    private StringBuilder stringBuilder = new StringBuilder();

    protected override void OnCollisionEnter(Collision collision)
    {
        // The base call runs first so ground tracking still happens for every collision.
        base.OnCollisionEnter(collision);
        Collider coll = collision.collider;
        if (coll.CompareTag("PlayerColl") || coll.CompareTag("Car"))//撞上
        {
            // Rotation is unfrozen so the car can tumble after the impact.
            rigid.freezeRotation = false;
            //舍最小距离
            Vector3 pos = coll.ClosestPointOnBounds(tran.position);

            //特效
            MonoSingleton<EffectSystem>.instance.Play("Effect_Coll", pos);
            //自动行驶-关闭
            IsAuto = false;
            //加钱
            if (MonoSingleton<GameManager>.instance.State == GameState.Playing && (object)lastColl != collision)
            {
                CrashMoney(money * GameDefine.BoomReward, false);
                lastColl = collision;
            }
            // Every hit is counted, including hits that pay nothing. Hits 1 and 2 play CarCash_1
            // and CarCash_2, hits 3 and 4 play CarCash_3, and later hits play no sound.
            cashCount++;
            MonoSingleton<GameManager>.instance.AndroidShake( 3);
            //播梆声
            if (cashCount < 3)
            {
                Singleton<SoundManager>.instance.PlaySound("CarCash_" + cashCount, tran.position, false);
            }
            else if (cashCount < 5)
            {

                Singleton<SoundManager>.instance.PlaySound("CarCash_" + 3, tran.position, false);
            }
            //着火
            if (cashCount > 8 && !isFire)
            {
                // The check is cashCount > 8, so the car catches fire on its ninth hit.
                Fire();
            }
        }
    }
    protected override void OnCollisionExit(Collision collision)
    {
        base.OnCollisionExit(collision);
        if ((object)collision == lastColl)
        {
            lastColl = null;
        }
    }
    Collision lastColl;

    private void OnTriggerEnter(Collider other)
    {
        // callBack is null after OnDisable, so a disabled car does not report itself.
        if (other.CompareTag("OverMap"))
        {
            if(null != callBack)
            {
                callBack(this);
            }
        }
    }

    /// <summary>
    /// 被炸弹炸到
    /// </summary>
    public void BoomCashed(float force, Vector3 boomPos, float radius)
    {
        // With onRoad false, FixedUpdate pulls the car down with extra force until it touches the
        // ground again.
        onRoad = false;
        IsAuto = false;
        rigid.freezeRotation = false;
        CrashMoney(money * GameDefine.BoomReward, true);
        // The first force uses the force value as the upwards modifier and lifts the car; the
        // second adds half the force with no lift.
        rigid.AddExplosionForce(force, boomPos, radius, force);
        rigid.AddExplosionForce(force * 0.5f, boomPos, radius);
        if (!isFire)
        {
            Fire();
        }
    }

    private void CrashMoney(double money, bool isBoom = false)
    {
        Color c = Color.yellow;
        // Police, ambulance and fire vehicles get an orange label instead of yellow. A bomb hit
        // always uses a red-orange label shown for 2.0 instead of 0.5.
        if (Type == CarType.Car_Police || Type == CarType.Car_Ambu || Type == CarType.Car_Fire)
        {
            c = new Color(1, 0.5f, 0, 1);
        }
        // A single builder is cleared and reused for every label.
        stringBuilder.Clear();
        if(isBoom)
        {
            stringBuilder.Append("+").Append(Singleton<NumberShorten>.instance.OnNumberShorten(money)).Append("x2");
            MonoSingleton<UITip>.instance.ShowTip3D(stringBuilder.ToString(), new Color(1,0.3f, 0), tran.localPosition, 2.0f);
        }
        else
        {
            stringBuilder.Append("+").Append(Singleton<NumberShorten>.instance.OnNumberShorten(money));
            MonoSingleton<UITip>.instance.ShowTip3D(stringBuilder.ToString(), c, tran.localPosition, 0.5f);
        }
        //获得分数
        MonoSingleton<GameManager>.instance.OnGetScore(money);             
    }

    void OnEnable()
    {
        IsAuto = true;
        //随机材质
        RandomMateria();
    }
    void RandomMateria()
    {
        if (materialArray == null || materialArray.Length == 0)
        {
            return;
        }
        int ram = UnityEngine.Random.Range(0, materialArray.Length);
        // The properties of a randomly chosen material are copied into the renderer's first
        // material.
        meshRenderer.materials[0].CopyPropertiesFromMaterial(materialArray[ram]);
    }
    protected override void Awake()
    {
        base.Awake();
        meshRenderer = tran.Find("Car").GetComponent<MeshRenderer>();
        if (null == meshRenderer)
        {
            // This fallback is used when the "Car" child has no MeshRenderer.
            meshRenderer = GetComponentInChildren<MeshRenderer>();
        }
    }

    private void OnDisable()
    {
        callBack = null;
        IsAuto = false;
    }
}
