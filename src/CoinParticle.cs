/*
 * Flies coin particles to a target collider. The particles simulate in the target's local space:
 * they first brake to a stop, then slide to the target's origin, where a trigger kills them and
 * plays one coin sound for each arrival. Start must run before SetTarget or either Play method,
 * because it fetches the child particle system. Update moves particles only while isPlay is set.
 * Once no particles remain, it stops the system, runs the callback given to OnComplete, or the
 * one given to Play, and hides the system.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinParticle : MonoBehaviour
{
    [Header("目标(需要有碰撞体)")]
    [SerializeField] private Transform targetTransform;
    private ParticleSystem particleSys;
    private ParticleSystem.Particle[] particles;

    private bool isPlay;
    [Header("发射停止速度")]
    public float stopSpeed;
    [Header("移向目标速度")]
    public float moveSpeed;
    private Action callBack;

    void Start()
    {
        particleSys = GetComponentInChildren<ParticleSystem>();
        // The buffer is sized to the system's maximum so that GetParticles can return every live
        // particle.
        particles = new ParticleSystem.Particle[particleSys.main.maxParticles];
        SetTarget(targetTransform);
        particleSys.gameObject.SetActive(false);
    }

    public void SetTarget(Transform target)
    {
        targetTransform = target;

        var main = particleSys.main;
        // With the target as the custom simulation space, Vector3.zero in particle positions is
        // the target's origin, which Update steers toward.
        main.simulationSpace = ParticleSystemSimulationSpace.Custom;
        main.customSimulationSpace = targetTransform;

        var trigger = particleSys.trigger;
        trigger.SetCollider(0, targetTransform);
        trigger.inside = ParticleSystemOverlapAction.Kill;
        trigger.enter = ParticleSystemOverlapAction.Callback;
        trigger.outside = ParticleSystemOverlapAction.Ignore;
        trigger.exit = ParticleSystemOverlapAction.Ignore;
        trigger.enabled = true;
    }


    public void OnComplete(Action callback)
    {
        callBack = callback;
    }

    public void Play(int count, Action callback = null)
    {
        if (callback != null) callBack = callback;
        var emission = particleSys.emission;
        // Turning emission off leaves only the count particles emitted here.
        emission.enabled = false;
        particleSys.gameObject.SetActive(true);
        particleSys.Emit(count);
        isPlay = true;
    }

    /// <summary>
    /// 播放突发粒子
    /// </summary>
    /// <param name="burstCount">突发数目</param>
    /// <param name="startTime">开始时间</param>
    /// <param name="cycles">循环多少次</param>
    /// <param name="interval">重复间隔</param>
    /// <param name="probability">几率 1为100%</param>
    public void PlayBursts(int burstCount, float startTime = 0, int cycles = 1, float interval = .01f, float probability = 1)
    {
        ParticleSystem.Burst burst = new ParticleSystem.Burst();
        // Bursts are capped at 20 particles.
        burst.count = burstCount > 20 ? 20 : burstCount;
        burst.cycleCount = cycles;
        burst.time = startTime;
        burst.repeatInterval = interval;
        burst.probability = probability;

        var emission = particleSys.emission;
        emission.rateOverTime = 0; // 不需要持续生成粒子了，设为0。
        emission.rateOverDistance = 0; // 不需要基于移动距离生成，设为0。
        emission.burstCount = 1; // 默认是0，要播放BURST就把这里改成1，然后加上BURST（看上面写了几个了就+几个）
        emission.SetBurst(0, burst); // 把BURST设为上面刚创建的BURST

        emission.enabled = true;
        particleSys.gameObject.SetActive(true);
        particleSys.Emit(1); // 生成粒子数目
        isPlay = true;

    }

    private Queue<Action> cachePlay = new Queue<Action>();

    private void Update()
    {
        if (!isPlay)
            return;
        int count = particleSys.GetParticles(particles);

        for (int i = 0; i < count; i++)
        {
            // MoveTowards lands exactly on zero, so this exact comparison marks the end of
            // braking. For example, speed 3 with stopSpeed 1 reaches zero after three frames.
            if (Equals(particles[i].velocity, Vector3.zero))
            {

                // Steps are taken per frame and are not scaled by frame time.
                particles[i].position = Vector3.MoveTowards(particles[i].position, Vector3.zero, moveSpeed);

            }
            else
            {

                particles[i].velocity = Vector3.MoveTowards(particles[i].velocity, Vector3.zero, stopSpeed);
            }

        }

        particleSys.SetParticles(particles, count);
        // Count reaches 0 once every particle has been killed by the trigger or has expired.
        if (count == 0)
        {
            particleSys.Stop();
            callBack?.Invoke();
            isPlay = false;
            particleSys.gameObject.SetActive(false);
        }
    }

    void OnParticleTrigger()
    {
        List<ParticleSystem.Particle> particles = new List<ParticleSystem.Particle>();

        int count = particleSys.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, particles);
        for (int i = 0; i < count; i++)
        {
            // Plays one sound for each particle that entered the target's collider.
            Singleton<SoundManager>.instance.PlaySound("Coin", false);
        }
    }

    private void OnParticleSystemStopped()
    {
        Debug.Log("Stop");
        // Also runs the callback when the system stops on its own.
        isPlay = false;
        callBack?.Invoke();
        particleSys.gameObject.SetActive(false);
    }


}
