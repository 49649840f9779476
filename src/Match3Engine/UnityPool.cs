/*
 * Extends the generic pool so its items are Unity objects kept under one parent transform while
 * idle. With activePool false, the parent itself is deactivated, which hides every pooled child at
 * once. With activePool true, the parent stays active and each item is switched off on entry and
 * back on at exit. Items created here get a DespawnAction that returns them to this same pool.
 * OnPoolExit and OnPoolEnter run after the pool has finished moving the item.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public sealed class UnityPool<T>: Pool<T> where T: UnityEngine.Object, IUnityPoolable
    {
        private readonly Transform _parent;
        private readonly bool _active;
        private readonly bool _ownParent;

        public UnityPool(Func<T> objGenerator, Transform parent, string name = null, bool activePool = false) : base(
            objGenerator
        )
        {
            // A non-empty name creates a new holder object under parent. Passing false keeps the
            // holder's local transform at its initial values relative to parent.
            if (string.IsNullOrEmpty(name)) {
                _parent = parent;
            } else {
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                _parent = go.transform;
                _ownParent = true;
            }

            _active = activePool;
            _parent.gameObject.SetActive(_active);
        }

        public override T GetObject()
        {
            var obj = base.GetObject();

            // The object is not reparented on exit, so it stays under the pool parent until the
            // caller moves it. Under an inactive parent it stays hidden even after this step.
            if (_active) {
                obj.gameObject.SetActive(true);
            }

            obj.OnPoolExit();
            return obj;
        }

        public override void PutObject(T item)
        {
            if (_active) {
                item.gameObject.SetActive(false);
            }

            // SetParent keeps the world position here, and OnPoolEnter runs only after the base
            // pool holds the item.
            item.gameObject.transform.SetParent(_parent);
            base.PutObject(item);
            item.OnPoolEnter();
        }

        public override T CreateObject()
        {
            var obj = base.CreateObject();
            if (_active) {
                obj.gameObject.SetActive(false);
            }

            obj.gameObject.transform.SetParent(_parent);
            // The lambda captures obj, so calling DespawnAction later returns this exact instance
            // to this pool.
            obj.DespawnAction = () => PutObject(obj);
            return obj;
        }

        public void Cache(int count)
        {
            // Prewarms the pool with count items; a count of zero or less does nothing.
            for (int i = 0; i < count; ++i) {
                PutObject(CreateObject());
            }
        }

        public override void Clear()
        {
            base.Clear();
            if (_ownParent)
                UnityEngine.Object.Destroy(_parent.gameObject);
        }
    }
}
