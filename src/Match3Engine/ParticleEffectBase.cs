/*
 * Particle effect whose lifetime comes from its main system. A pooled instance starts playing when
 * it leaves the pool and despawns after that lifetime. An instance with no pool is destroyed after
 * it from Start. Despawn stops every child system, can wait despawnDelay so live particles finish,
 * and then returns the object to the pool or destroys it.
 */
using UnityEngine;

namespace Match3Engine
{
    public class ParticleEffectBase : EffectBase
    {
        public ParticleSystem mainPs;
        public float endDuration;
        public float despawnDelay;

        public bool killAfterLifetime = true;

        protected ParticleSystem[] _allPs;

        protected virtual void Awake()
        {
            if (mainPs == null) mainPs = GetComponent<ParticleSystem>();
            // GetComponentsInChildren also includes this object's own systems, so mainPs is
            // covered when entering or leaving the pool and when stopping.
            _allPs = GetComponentsInChildren<ParticleSystem>();
        }

        protected virtual void Start()
        {
            // Only an instance that no pool has given a DespawnAction before Start is destroyed on
            // a timer here. Pooled instances are timed in OnPoolExit instead.
            if (killAfterLifetime && DespawnAction == null) Destroy(gameObject, GetDuration());
        }

        public override void OnPoolEnter()
        {
            for (int i = 0; i < _allPs.Length; i++)
            {
                _allPs[i].Stop();
            }
        }

        public override void OnPoolExit()
        {
            mainPs.Play();
            // Despawn is scheduled by its name as a string, so the virtual override in this class
            // is the one that runs.
            if (killAfterLifetime) Invoke("Despawn", GetDuration());
        }

        public override float GetDuration()
        {
            // Example: a 1 s duration with a 0.5 s start lifetime gives 1.5 s. With endDuration
            // 0.3, GetActualDuration then reports 1.2 s.
            return mainPs.main.duration + mainPs.startLifetime;
        }

        public override float GetActualDuration()
        {
            return GetDuration() - endDuration;
        }

        public override void Despawn()
        {
            for (int i = 0; i < _allPs.Length; i++)
            {
                _allPs[i].Stop();
            }

            if (despawnDelay > 0)
                Invoke("DespawnNow", despawnDelay);
            else
                DespawnNow();
        }

        void DespawnNow()
        {
            if (DespawnAction != null) DespawnAction();
            else Destroy(gameObject);
        }
    }
}
