/*
 * Drives the player's car through a run. While IsAuto is set, AutoMove raises the speed, and
 * TurnLeft and TurnRight turn the rigidbody within a band around the road direction. Flags set by
 * roadside contact stop the car steering into that wall. Hitting a car or the EndRoad trigger ends
 * the run through GameManager.OnCarCash, and repeated car contacts or Explosion set the car on
 * fire. Reset clears all of this before a new run.
 */
using Framework;
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class PlayerCar : CarBase {
    private bool isCrash;
    /// <summary>
    /// 是否发生碰撞
    /// </summary>
    public bool IsCrash {
        get {
            return isCrash;
        }
        set {
            isCrash = value;
        }
    }
    private bool inRoadSideL;
    private bool inRoadSideR;
    /// <summary>
    /// 碰撞次数
    /// </summary>
    private int crashCount;

    /// <summary>
    /// Yaw 90 faces world +x, which matches MoveDir. Rotation stays frozen until the EnterRoad
    /// trigger releases it.
    /// </summary>
    public void Reset(Vector3 pos) {
        isCrash = false;
        IsAuto = false;
        isFire = false;
        inRoadSideL = false;
        inRoadSideR = false;
        speed = 0;
        crashCount = 0;
        fireTran.gameObject.SetActive(false);
        tran.position = pos;
        tran.rotation = Quaternion.Euler(0, 90, 0);
        MoveDir = new Vector3(1, 0, 0);
        rigid.useGravity = true;
        rigid.freezeRotation = true;
    }

    protected override void OnCollisionEnter(Collision collision) {
        base.OnCollisionEnter(collision);
        Collider collider = collision.collider;
        if (collider.CompareTag("RoadSide")) {
            if (collider.name.Equals("RoadSideR")) {
                inRoadSideR = true;
            } else if (collider.name.Equals("RoadSideL")) {
                inRoadSideL = true;
            }
        }
        // Only the first car hit in a run reports to GameManager; later hits only add to the
        // count. Each new contact counts once, so the eleventh contact with a car sets it on fire,
        // and only once.
        if (collider.CompareTag("Car")) {
            IsAuto = false;
            if (!isCrash) {
                GameManager.instance.OnCarCash(true);
            }
            isCrash = true;
            crashCount += 1;
            if (crashCount > 10 && !isFire) {
                Fire();
            }
        }
    }

    /// <summary>
    /// 碰撞停留
    /// </summary>
    protected override void OnCollisionStay(Collision coll) {
        base.OnCollisionStay(coll);
        // A Slerp at 0.5 closes half the remaining angle each physics step. For example, yaw 110
        // becomes 100 and then 95, which straightens the car while it scrapes the roadside.
        if (isAuto && coll.collider.CompareTag("RoadSide")) {
            rigid.MoveRotation(Quaternion.Slerp(rigid.rotation, Quaternion.Euler(0, 90, 0), 0.5f));
        }
    }

    protected override void OnCollisionExit(Collision collision) {
        base.OnCollisionExit(collision);
        if (isAuto && collision.collider.CompareTag("RoadSide")) {
            if (collision.gameObject.name.Equals("RoadSideR")) {
                inRoadSideR = false;
            } else if (collision.gameObject.name.Equals("RoadSideL")) {
                inRoadSideL = false;
            }
        }
    }

    /// <summary>
    /// 爆炸
    /// </summary>
    public void Explosion() {
        // The blast centre is the car's own position, and the upward modifier is half of
        // BoomForce, so the car is lifted as well as pushed.
        rigid.AddExplosionForce(GameData.instance.BoomForce, tran.position, GameData.instance.BoomRadius, GameData.instance.BoomForce * 0.5f);
        Fire();
    }

    private void OnTriggerEnter(Collider other) {
        // EnterRoad frees rotation so the car can tip and spin in later collisions. EndRoad ends
        // the run as a crash but passes false to OnCarCash, unlike a hit on a car.
        if (IsAuto && other.CompareTag("EnterRoad")) {
            rigid.freezeRotation = false;
            EventSystem.Broadcast(EventDefine.GAME_ENTER_ROAD, null);
        }
        if (IsAuto && other.CompareTag("EndRoad")) {
            IsAuto = false;
            IsCrash = true;
            GameManager.instance.OnCarCash(false);
        }
        if (other.CompareTag("Car")) {
            IsAuto = false;
        }
    }

    /// <summary>
    /// 向左旋转
    /// </summary>
    public void TurnLeft() {
        if (isAuto && !inRoadSideL) {
            Vector3 eu = rigid.rotation.eulerAngles;
            // Yaw stays between 65 and 115, which is 25 degrees either side of straight. The step
            // grows with speed: at speed 70 and a 0.02 s frame it is 0.2 + 35 × 0.02 = 0.9
            // degrees.
            if (eu.y <= 65) {
                return;
            }
            eu.y -= 0.2f + (speed * 0.5f) * Time.deltaTime;
            rigid.MoveRotation(Quaternion.Euler(eu));
        }
    }

    /// <summary>
    /// 向右旋转
    /// </summary>
    public void TurnRight() {
        if (isAuto && !inRoadSideR) {
            Vector3 eu = rigid.rotation.eulerAngles;
            if (eu.y >= 115) {
                return;
            }
            eu.y += 0.2f + (speed * 0.5f) * Time.deltaTime;
            rigid.MoveRotation(Quaternion.Euler(eu));
        }
    }

    protected override void AutoMove() {
        // Starting from 0, speed rises by 0.5 per call and stops at exactly 70 after 140 calls.
        // The velocity is then set along the car's facing, replacing the one the physics produced.
        if (speed < 70) {
            speed += 0.5f;
        }
        rigid.velocity = tran.forward * speed;
    }
}
