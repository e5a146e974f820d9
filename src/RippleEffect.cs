/*
 * The main camera's ripple after the boom: PlayEffect starts a ripple at a viewport point that
 * spreads and fades over the following second. Drawing it is the renderer's.
 */
using UnityEngine;

public class RippleEffect : MonoBehaviour
{
    private const float Duration = 1f;
    private Transform player;
    private Vector3 center;
    private float age = -1;
    private float radius;
    private float strength;

    public void SetPlayer(Transform player)
    {
        this.player = player;
    }

    public void PlayEffect(Vector3 viewportPoint)
    {
        center = viewportPoint;
        age = 0;
    }

    private void Update()
    {
        if (age < 0)
            return;
        age += Time.deltaTime;
        radius = age / Duration;
        strength = 1 - radius;
        if (age >= Duration)
            age = -1;
    }
}
