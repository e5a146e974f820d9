// Stand-in for the Unity engine's ParticleSystem: emitted particles live out their lifetime (one
// second of game time) on active objects; a trigger with a collider in a custom simulation space
// catches particles at its origin; a system whose particles are gone stops and sends
// OnParticleSystemStopped. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        Local,
        Custom
    }

    public enum ParticleSystemOverlapAction
    {
        Ignore,
        Kill,
        Callback
    }

    public enum ParticleSystemTriggerEventType
    {
        Enter
    }

    public class ParticleSystem : Component
    {
        const float Lifetime = 1;
        readonly List<Particle> live = new List<Particle>();
        readonly List<Particle> entered = new List<Particle>();
        bool alive;
        ParticleSystemSimulationSpace space;
        Transform customSpace;
        bool triggerEnabled, emissionEnabled = true;
        Component triggerCollider;
        ParticleSystemOverlapAction inside, enter;

        public struct Particle
        {
            internal float remaining;
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
        }

        public struct MinMaxCurve
        {
            /// <summary>
            /// The constant is dropped here: every float gives the same empty curve, while Unity's
            /// conversion makes a curve that holds that constant.
            /// </summary>
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(); }
        }

        public struct Burst
        {
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float time { get; set; }
            public float repeatInterval { get; set; }
            public float probability { get; set; }
        }

        public struct MainModule
        {
            internal ParticleSystem ps;
            /// <summary>
            /// This stub fixes the cap at 1000 with no setter, and Emit stops adding particles
            /// there; Unity lets each system set its own maxParticles.
            /// </summary>
            public int maxParticles { get { return 1000; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.space; } set { ps.space = value; } }
            public Transform customSimulationSpace { get { return ps.customSpace; } set { ps.customSpace = value; } }
        }

        /// <summary>Rates and bursts are kept, not emitted: the code emits with Emit.</summary>
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get; set; }
            public MinMaxCurve rateOverDistance { get; set; }
            public int burstCount { get; set; }
            public void SetBurst(int index, Burst burst) { }
        }

        public struct TriggerModule
        {
            internal ParticleSystem ps;
            public bool enabled { get { return ps.triggerEnabled; } set { ps.triggerEnabled = value; } }
            public ParticleSystemOverlapAction inside { get { return ps.inside; } set { ps.inside = value; } }
            public ParticleSystemOverlapAction enter { get { return ps.enter; } set { ps.enter = value; } }
            public ParticleSystemOverlapAction outside { get; set; }
            public ParticleSystemOverlapAction exit { get; set; }
            /// <summary>
            /// The index is ignored, so a later call replaces the one collider kept here; Unity
            /// keeps a separate collider at each index.
            /// </summary>
            public void SetCollider(int index, Component collider) { ps.triggerCollider = collider; }
        }

        public MainModule main { get { return new MainModule { ps = this }; } }
        public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
        public TriggerModule trigger { get { return new TriggerModule { ps = this }; } }

        public void Emit(int count)
        {
            for (int i = 0; i < count && live.Count < main.maxParticles; i++)
                live.Add(new Particle { remaining = Lifetime });
            alive = true;
            PlayerLoop.particleSystems.Add(this);
        }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, live.Count);
            live.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            live.Clear();
            for (int i = 0; i < size; i++) live.Add(particles[i]);
        }

        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            particles.AddRange(entered);
            return entered.Count;
        }

        /// <summary>
        /// This removes every live particle at once, so the next Tick of an emitting system sends
        /// OnParticleSystemStopped; Unity's Stop by default only ends emission and lets live
        /// particles finish.
        /// </summary>
        public void Stop() { live.Clear(); }

        internal void Tick(float dt)
        {
            if (destroyed) { PlayerLoop.particleSystems.Remove(this); return; }
            if (!gameObject.activeInHierarchy) return;
            for (int i = live.Count - 1; i >= 0; i--)
            {
                var p = live[i];
                p.remaining -= dt;
                if (p.remaining <= 0) live.RemoveAt(i);
                else live[i] = p;
            }
            entered.Clear();
            if (triggerEnabled && triggerCollider != null && space == ParticleSystemSimulationSpace.Custom)
            {
                for (int i = live.Count - 1; i >= 0; i--)
                {
                    if (live[i].position.Magnitude() > 0.5f) continue;
                    entered.Add(live[i]);
                    if (inside == ParticleSystemOverlapAction.Kill) live.RemoveAt(i);
                }
                if (entered.Count > 0 && enter == ParticleSystemOverlapAction.Callback) PlayerLoop.Send(gameObject, "OnParticleTrigger");
            }
            if (alive && live.Count == 0)
            {
                alive = false;
                PlayerLoop.particleSystems.Remove(this);
                PlayerLoop.Send(gameObject, "OnParticleSystemStopped");
            }
        }
    }
}
