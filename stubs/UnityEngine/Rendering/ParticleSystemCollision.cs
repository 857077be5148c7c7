// Stand-in for the collision and trigger modules of UnityEngine.ParticleSystem, for the scripts that learn of
// their particles' hits (OnParticleCollision, OnParticleTrigger): once a frame each active system with either module
// on moves its particles (as ParticleSystem does, straight at their velocity) and tests each one's path this frame.
// Collision (world): a path that meets a collider of the collidesWith layers (triggers aside) sends
// OnParticleCollision(that collider's object) to the system's scripts and the particle loses lifetimeLoss of its life.
// Trigger: a particle that comes inside one of the module's colliders is an Enter particle of this frame
// (GetTriggerParticles) and the system's scripts get OnParticleTrigger. Bounce, planes, radius scale: not simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCollisionType { Planes, World }
    public enum ParticleSystemOverlapAction { Ignore, Kill, Callback }

    public sealed partial class ParticleSystem
    {
        internal bool m_collisionEnabled, m_sendCollisionMessages;
        internal ParticleSystemCollisionType m_collisionType = ParticleSystemCollisionType.Planes;
        internal LayerMask m_collidesWith = -1;
        internal float m_lifetimeLoss;
        internal bool m_triggerEnabled;
        internal ParticleSystemOverlapAction m_enter = ParticleSystemOverlapAction.Callback;
        internal List<Component> m_triggerColliders = new List<Component>();
        // where each particle was at the last test (by seed), those inside a trigger collider, those that came in this frame
        internal Dictionary<uint, Vector3> m_tested = new Dictionary<uint, Vector3>();
        internal HashSet<uint> m_inside = new HashSet<uint>();
        internal List<Particle> m_entered = new List<Particle>();

        static readonly List<ParticleSystem> tested = Hook();

        static List<ParticleSystem> Hook()
        {
            EngineHost.LateFrame += TestAll;
            EngineHost.ResetHooks += () => tested.Clear();
            return new List<ParticleSystem>();
        }

        public CollisionModule collision { get { return new CollisionModule(this); } }
        public TriggerModule trigger { get { return new TriggerModule(this); } }

        /// <summary>The particles that came inside a trigger collider this frame.</summary>
        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            if (type == ParticleSystemTriggerEventType.Enter) particles.AddRange(m_entered);
            return particles.Count;
        }
        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) { }
        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles, int offset, int count) { }

        // A live system is tested once a module is on, and again on waking (a copy starts with no particle inside).
        void Track()
        {
            if (m_gameObject == null || m_gameObject.IsAsset) return;
            m_tested = new Dictionary<uint, Vector3>();
            m_inside = new HashSet<uint>();
            m_entered = new List<Particle>();
            if ((m_collisionEnabled || m_triggerEnabled) && !tested.Contains(this)) tested.Add(this);
        }

        static void TestAll()
        {
            foreach (ParticleSystem ps in tested.ToArray())
            {
                if (ps == null) { tested.Remove(ps); continue; }
                if (ps.m_gameObject.activeInHierarchy) ps.TestParticles();
            }
        }

        void TestParticles()
        {
            bool world = m_simulationSpace == ParticleSystemSimulationSpace.World;
            Advance();
            m_entered.Clear();
            Dictionary<uint, Vector3> tested = new Dictionary<uint, Vector3>();
            HashSet<uint> inside = new HashSet<uint>();
            List<GameObject> hits = new List<GameObject>();
            for (int i = m_particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_particles[i];
                // from where it was at the last test, or where it was made
                Vector3 start = m_tested.TryGetValue(p.randomSeed, out Vector3 was) ? was : p.position - p.velocity * (p.startLifetime - p.remainingLifetime);
                tested[p.randomSeed] = p.position;
                Vector3 a = world ? start : transform.TransformPoint(start), b = world ? p.position : transform.TransformPoint(p.position);
                if (m_collisionEnabled && m_collisionType == ParticleSystemCollisionType.World
                    && Physics.Linecast(a, b, out RaycastHit hit, m_collidesWith, QueryTriggerInteraction.Ignore))
                {
                    if (m_sendCollisionMessages) hits.Add(hit.collider.gameObject);
                    p.remainingLifetime -= p.startLifetime * m_lifetimeLoss;
                    if (p.remainingLifetime <= 0f) { m_particles.RemoveAt(i); continue; }
                    m_particles[i] = p;
                }
                if (m_triggerEnabled && Inside(b))
                {
                    inside.Add(p.randomSeed);
                    if (!m_inside.Contains(p.randomSeed) && m_enter != ParticleSystemOverlapAction.Ignore)
                    {
                        Particle moved = p;
                        moved.position = b;
                        m_entered.Add(moved);
                        if (m_enter == ParticleSystemOverlapAction.Kill) m_particles.RemoveAt(i);
                    }
                }
            }
            m_tested = tested;
            m_inside = inside;
            foreach (GameObject other in hits) m_gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
            if (m_entered.Count > 0 && m_enter == ParticleSystemOverlapAction.Callback)
                m_gameObject.SendMessage("OnParticleTrigger", null, SendMessageOptions.DontRequireReceiver);
        }

        bool Inside(Vector3 point)
        {
            foreach (Component c in m_triggerColliders)
                if (c is Collider col && col != null && col.enabled && col.gameObject.activeInHierarchy && (col.ClosestPoint(point) - point).sqrMagnitude < 1e-6f)
                    return true;
            return false;
        }

        public struct CollisionModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal CollisionModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public bool enabled { get { return m_ParticleSystem.m_collisionEnabled; } set { m_ParticleSystem.m_collisionEnabled = value; m_ParticleSystem.Track(); } }
            public ParticleSystemCollisionType type { get { return m_ParticleSystem.m_collisionType; } set { m_ParticleSystem.m_collisionType = value; } }
            public LayerMask collidesWith { get { return m_ParticleSystem.m_collidesWith; } set { m_ParticleSystem.m_collidesWith = value; } }
            public bool sendCollisionMessages { get { return m_ParticleSystem.m_sendCollisionMessages; } set { m_ParticleSystem.m_sendCollisionMessages = value; } }
            public MinMaxCurve lifetimeLoss { get { return m_ParticleSystem.m_lifetimeLoss; } set { m_ParticleSystem.m_lifetimeLoss = value.constant; } }
            public float lifetimeLossMultiplier { get { return m_ParticleSystem.m_lifetimeLoss; } set { m_ParticleSystem.m_lifetimeLoss = value; } }
        }

        public struct TriggerModule
        {
            internal ParticleSystem m_ParticleSystem;
            internal TriggerModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }

            public bool enabled { get { return m_ParticleSystem.m_triggerEnabled; } set { m_ParticleSystem.m_triggerEnabled = value; m_ParticleSystem.Track(); } }
            public ParticleSystemOverlapAction enter { get { return m_ParticleSystem.m_enter; } set { m_ParticleSystem.m_enter = value; } }
            public int maxColliderCount { get { return int.MaxValue; } }
            public void SetCollider(int index, Component collider)
            {
                List<Component> list = m_ParticleSystem.m_triggerColliders;
                while (list.Count <= index) list.Add(null);
                list[index] = collider;
            }
            public Component GetCollider(int index) { return m_ParticleSystem.m_triggerColliders[index]; }
        }
    }
}
