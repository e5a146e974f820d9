/*
 * Emits particles from a child ParticleSystem that is simulated in the target's local space, so
 * Vector3.zero in Update is the target's origin. Each frame, a moving particle's velocity is cut
 * by stopSpeed until it reaches zero, and after that its position is stepped toward the target by
 * moveSpeed. The target's collider is set as a trigger: entering plays a coin sound, and being
 * inside kills the particle. When no particles are left, the system stops, the stored callback
 * runs once and is cleared, and the child is deactivated. Start fetches the system, so SetTarget
 * and Play need Start to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleToTarget : MonoBehaviour
{
    [SerializeField]
    [Header("目标(需要有碰撞体)")]
    Transform targetTransform;
    /// <summary>
    /// 停止检测速度
    /// </summary>
    [Header("发射停止速度")]
    public float stopSpeed;
    /// <summary>
    /// 向目标靠近速度
    /// </summary>
    [Header("移向目标速度")]
    public float moveSpeed;
    ParticleSystem particleSys;

    ParticleSystem.Particle[] particles;
    bool isPlay = false;

    // Start is called before the first frame update
    void Start()
    {
        particleSys = GetComponentInChildren<ParticleSystem>();
        // The buffer is sized to the system's maximum, so GetParticles can read every live
        // particle in one call.
        particles = new ParticleSystem.Particle[particleSys.main.maxParticles];
        SetTarget(targetTransform);
        // The child stays hidden until Play or PlayBursts turns it on.
        particleSys.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置目标
    /// </summary>
    public void SetTarget(Transform target)
    {
        targetTransform = target;
        var main = particleSys.main;
        // With a custom simulation space tied to the target, particles move with the target and
        // their positions are relative to it.
        main.simulationSpace = ParticleSystemSimulationSpace.Custom;
        main.customSimulationSpace = targetTransform;

        var triggers = particleSys.trigger;
        // Slot 0 takes the target itself, so the target needs a collider for the trigger events to
        // fire.
        triggers.SetCollider(0, targetTransform);
        // Kill removes a particle once it is inside the collider, and the Enter callback drives
        // OnParticleTrigger.
        triggers.inside = ParticleSystemOverlapAction.Kill;
        triggers.enter = ParticleSystemOverlapAction.Callback;
        triggers.outside = ParticleSystemOverlapAction.Ignore;
        triggers.exit = ParticleSystemOverlapAction.Ignore;

        triggers.enabled = true;
    }

    /// <summary>
    /// 播放移动
    /// </summary>
    /// <param name="count">播放粒子数</param>
    /// <param name="callback">播放结束会调</param>
    public void Play(int count, Action callback = null)
    {
        // Only one callback is kept, and a later Play replaces it.
        callBack = callback;
        var emission = particleSys.emission;
        // Emission is switched off so that only the explicit Emit spawns particles; Play(20) gives
        // exactly 20.
        emission.enabled = false;
        particleSys.gameObject.SetActive(true);
        particleSys.Emit(count);
        isPlay = true;
    }


    Queue<Action> cachePlay = new Queue<Action>();

    /// <summary>
    /// burst
    /// </summary>
    public void PlayBursts(int burstCount, float startTime = 0, int cycles = 1, float interval = 0.01f, float probability = 1)
    {
        // 生成burst配置
        ParticleSystem.Burst burst = new ParticleSystem.Burst();
        burst.count = burstCount;
        burst.cycleCount = cycles;
        burst.time = startTime;
        burst.repeatInterval = interval;
        burst.probability = probability;

        ParticleSystem.EmissionModule em = particleSys.emission;
        // The rate-based emission is zeroed so the burst in slot 0 is the only emission. Each call
        // overwrites that slot, and Emit(1) adds one particle straight away.
        em.rateOverTime = 0;
        em.rateOverDistance = 0;
        em.SetBurst(0, burst);
        em.enabled = true;

        particleSys.gameObject.SetActive(true);
        particleSys.Emit(1);
        isPlay = true;
    }


    Action callBack;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Play(UnityEngine.Random.Range(10, 100));
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            PlayBursts(1, 0, UnityEngine.Random.Range(10, 100));
        }
        if (!isPlay)
        {
            return;
        }
        // The count of live particles is returned, and only that many entries of the buffer are
        // valid.
        int count = particleSys.GetParticles(particles);

        for (int i = 0; i < count; i++)
        {
            // Two phases: with a velocity of magnitude 5 and stopSpeed 1, the particle stops after
            // 5 frames, then moves moveSpeed units per frame toward the target.
            if(Equals(particles[i].velocity, Vector3.zero))
            {
                particles[i].position = Vector3.MoveTowards(particles[i].position, Vector3.zero, moveSpeed);
            }
            else
            {
                particles[i].velocity = Vector3.MoveTowards(particles[i].velocity, Vector3.zero, stopSpeed);
            }

        }
        // GetParticles gives copies, so the changes only take effect once they are written back.
        particleSys.SetParticles(particles, count);
        // The count reaches zero once the trigger has killed every particle or their lifetimes
        // have ended.
        if (count == 0)
        {
            print("stop");
            particleSys.Stop();
            callBack?.Invoke();
            callBack = null;
            isPlay = false;
            particleSys.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 触发器，触发会播放声音
    /// </summary>
    private void OnParticleTrigger()
    {
        List<ParticleSystem.Particle> enterParticles = new List<ParticleSystem.Particle>();

        int numEnter = particleSys.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, enterParticles);

        // One coin sound plays for each particle that entered the collider during this step.
        for (int i = 0; i < numEnter; i++)
        {
            Singleton<SoundManager>.instance.PlaySound("Coin", false);
        }
    }
    /// <summary>
    /// 播放结束
    /// </summary>
    private void OnParticleSystemStopped()
    {
        // Unity calls this when the system stops, if its stop action is set to Callback.
        Debug.Log("Stop");
        isPlay = false;
        callBack?.Invoke();
        particleSys.gameObject.SetActive(false);
    }
}
