/*
 * The shared base for cars. In Awake it caches the transform and the Rigidbody, adding a Rigidbody
 * if none exists, and finds the hidden FireParticle child. While isAuto is set, FixedUpdate
 * overwrites the horizontal velocity with moveDir × speed, and it adds extra downward acceleration
 * while the car is off the road. Collisions with Ground-tagged objects keep onRoad up to date, so
 * subclasses that override Awake or the collision methods must call the base versions.
 */
using UnityEngine;

public abstract class CarBase : MonoBehaviour
{
    private CarType type;
    [UnityEngine.Serialization.FormerlySerializedAs("acceleration")]
    [SerializeField]
    [Header("速度")]
    protected float speed;
    [SerializeField]
    protected bool isAuto;
    [SerializeField]
    protected Vector3 moveDir;
    protected Transform tran;
    protected Rigidbody rigid;
    protected MeshRenderer meshRenderer;
    protected Transform fireTran;
    protected ParticleSystem fireParti;
    [SerializeField]
    protected bool isFire;//是否着火
    [SerializeField]
    protected bool onRoad;//是否在道路上

    public bool IsAuto
    {
        get
        {
            return isAuto;
        }
        set
        {
            isAuto = value;
        }
    }
    public Vector3 MoveDir
    {
        get
        {
            return moveDir;
        }
        set
        {
            moveDir = value;
        }
    }
    public CarType Type
    {
        get
        {
            return type;
        }
        set
        {
            type = value;
        }
    }
    public Transform Tran
    {
        get { return tran; }
    }
    public Rigidbody Rigid
    {
        get { return rigid; }
    }

    protected virtual void Awake()
    {
        tran = transform;
        rigid = GetComponent<Rigidbody>();
        
        if(rigid == null)
        {
            rigid = gameObject.AddComponent<Rigidbody>();
        }

        fireTran = tran.Find("FireParticle");
        // A child named FireParticle is required; Fire later only activates it.
        fireParti = fireTran.GetComponent<ParticleSystem>();
        fireTran.gameObject.SetActive(false);
        onRoad = true;
    }

    protected virtual void FixedUpdate()
    {
        if (isAuto)
        {
            AutoMove();
        }

        if (!onRoad)
        {
            // This adds 10 units/s² downward on top of gravity, without regard to mass.
            rigid.AddForce(Vector3.down * 10, ForceMode.Acceleration);
        }
    }

    //被点燃
    public void Fire()
    {
        isFire = true;
        fireTran.gameObject.SetActive(true);
    }
    protected virtual void AutoMove()
    {
        Vector3 ve = rigid.velocity;
        Vector3 dir = moveDir * speed;
        // The vertical velocity is kept so gravity and falls still work. With moveDir forward and
        // speed 60, the velocity becomes (0, vy, 60).
        rigid.velocity = new Vector3(dir.x, ve.y, dir.z);
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Ground"))
        {
            // The drop sound plays only when the car goes from off the road to on it.
            if (!onRoad)
            {
                Singleton<SoundManager>.instance.PlaySound("CarDrop");
                onRoad = true;
            }
        }
    }

    protected virtual void OnCollisionStay(Collision coll)
    {
        if (coll.collider.CompareTag("Ground"))
        {
            // onRoad is set again on every contact frame, so leaving one ground collider while
            // still touching another is corrected on the next stay callback.
            onRoad = true;
        }
    }
    protected virtual void OnCollisionExit(Collision collision)
    {
        if (collision.collider.CompareTag("Ground"))
        {
            onRoad = false;
        }
    }
}
