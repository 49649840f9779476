/*
 * Base for effects that may be pooled. A pool sets DespawnAction to take the object back; without
 * one, Despawn destroys the GameObject. Both duration methods return 0 unless a subclass overrides
 * them.
 */
using UnityEngine;

namespace Match3Engine
{
    public class EffectBase : MonoBehaviour, IUnityPoolable
    {
        public System.Action DespawnAction { get; set; }

        public virtual void OnPoolEnter() { }

        public virtual void OnPoolExit() { }

        public virtual float GetDuration() { return 0; }

        public virtual float GetActualDuration() { return 0; }

        public EffectBase Spawn(Transform parent, Vector3 pos)
        {
            // The parent is set first and the world position afterwards, so pos is always taken as
            // world coordinates whatever the parent is. A null parent puts the effect at the scene
            // root.
            transform.SetParent(parent, false);
            transform.position = pos;
            return this;
        }

        public virtual void Despawn()
        {
            if (DespawnAction != null) DespawnAction();
            else Destroy(gameObject);
        }

        GameObject IUnityPoolable.gameObject { get { return gameObject; } }
    }
}
