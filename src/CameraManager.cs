/*
 * Drives the main camera through a run. Reset places it behind the target car, and FollowTarget
 * turns it toward the car before enabling smoothed follow. CameraRise lifts it to a fixed point
 * while it keeps looking at the car, and CameraDown swoops it near the car before a slow climb.
 * Flags set by these calls choose what LateUpdate does each frame; Init must run first to cache
 * the camera transform.
 */
using DG.Tweening;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    private Transform tran;

    private Vector3 cameraStartDis = new Vector3(-20, 10, 0);
    private Vector3 cameraStartR3 = new Vector3(13, 90, 0);
    private Vector3 cameraEndV3 = new Vector3(-35, 60, 0);
    private Vector3 offset = new Vector3(-15, 8, 0);

    private Transform target;
    private Tween riseTween;
    private Tween downTween;
    [UnityEngine.SerializeField]
    private bool followLook;
    private bool crashlook;
    private bool follow;
    private float followSpeed;
    private Vector3 v;

    public void Init()
    {
        tran = Camera.main.transform;
    }

    public void Reset(Transform target = null)
    {
        followLook = false;
        crashlook = false;
        follow = false;
        followSpeed = 0.02f;
        if (target)
        {
            this.target = target;
            // Placed at the follow offset, so enabling follow later starts without a jump.
            tran.position = target.position + offset;
            tran.rotation = Quaternion.Euler(cameraStartR3);
        }
    }

    private void LateUpdate()
    {
        if (followLook)
        {
            // LookAt is applied and undone only to read the target rotation, which the camera then
            // closes by 10% per frame.
            var rotate = tran.rotation;
            tran.LookAt(target.position + target.forward * 8);
            var targetRotation = tran.rotation;
            tran.rotation = rotate;
            tran.rotation = Quaternion.Lerp(tran.rotation, targetRotation, 0.1f);
        }
        // Checked after followLook, so when both are on, as after CameraRise, this hard LookAt
        // wins.
        if (crashlook)
        {
            tran.LookAt(target.position);
        }
        if (follow)
        {
            // Covers 20% of the remaining gap each frame, easing in toward the offset point.
            tran.position = Vector3.Lerp(tran.position, target.position + offset, 0.2f);
        }
    }

    /// <summary>
    /// 跟随目标车
    /// </summary>
    public void FollowTarget(TweenCallback action)
    {
        tran.DOLookAt(target.position + target.forward * 8, 0.2f).OnComplete(() =>
        {
            action();
            follow = true;
            followLook = true;
        });

    }

    /// <summary>
    /// 上升
    /// </summary>
    public void CameraRise()
    {
        follow = false;
        crashlook = true;
        // SetUpdate(true) runs the tween on unscaled time, so a changed timeScale doesn't slow it.
        riseTween = tran.DOMove(cameraEndV3, 2).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
         {
             riseTween = null;
         });
    }

    /// <summary>
    /// 下移
    /// </summary>
    public void CameraDown()
    {
        // Killing the rise first stops two position tweens driving the camera at once.
        if (riseTween != null)
        {
            riseTween.Pause();
            riseTween.Kill();
        }
        // The final z is 1.5 times the target's z, e.g. a target at z 4 puts the camera at z 6.
        var v3 = target.position + new Vector3(-30, 15, target.position.z * 0.5f);
        tran.DOMove(v3, 1f).SetEase(Ease.OutQuart).SetUpdate(true).OnComplete(() =>
          {
              v3 = tran.position + new Vector3(-35, 75);
              tran.DOMove(v3, 5f).SetEase(Ease.Linear).SetDelay(0.5f).SetUpdate(true);
          });
    }

    /// <summary>
    /// 震动
    /// </summary>
    public void BoomShake(float duration, float strength = 1)
    {
        // Vibrato 10, on unscaled time like the other camera moves.
        tran.DOShakePosition(duration, strength, 10).SetUpdate(true);
    }
}
