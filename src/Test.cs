/*
 * Test behaviour: each left mouse press applies an explosion force from tran's position to every
 * rigidbody in rigis, and collision and trigger contacts log the other object's tag.
 */
using UnityEngine;
using Framework;

public class Test : MonoBehaviour
{
    public Rigidbody[] rigis;

    public Transform tran;

    public float force;
    public float upwards;

    public float r = 5f;

    void Start()
    {


    }


    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {

            for (int i = 0; i < rigis.Length; i++)
            {
                // Rigidbodies farther than r from tran receive no force; upwards lifts the
                // apparent explosion point.
                rigis[i].AddExplosionForce(force, tran.position, r, upwards, ForceMode.Force);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        
        Debug.Log("coll" + collision.gameObject.tag);
    }

    private void OnTriggerEnter(Collider other)
    {
        
        Debug.Log("trigger" + other.tag);
    }
}
