/*
 * Base for what a kind of piece does (a berry, a bomb, a rainbow, a nut...). It sits beside the
 * Chip component and is what the pools hand out: leaving the pool it is placed with Spawn, and
 * Despawn gives it back to its pool (or destroys it when it came from none). matching is true
 * while the piece plays its own match or explosion.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public abstract class ChipBehaviour : MonoBehaviour, IUnityPoolable
    {
        [HideInInspector]
        public bool matching;

        public Action DespawnAction { get; set; }

        public abstract Chip GetChip();

        /// <summary>
        /// Back in the pool: the chip is off the board and its flags are cleared for reuse.
        /// </summary>
        public virtual void OnPoolEnter()
        {
            matching = false;
            Chip chip = GetChip();
            if (chip != null)
            {
                chip.ParentRemove();
                chip.destroing = false;
                chip.move = false;
                chip.swapping = false;
                chip.swappingAnim = false;
                chip.collapseToPowerup = false;
                chip.movementID = 0;
            }
        }

        public virtual void OnPoolExit()
        {
            matching = false;
        }

        /// <summary>
        /// Sets the parent first and then the world position, so pos is a world position
        /// whatever the parent.
        /// </summary>
        public ChipBehaviour Spawn(Transform parent, Vector3 pos)
        {
            transform.SetParent(parent, false);
            transform.position = pos;
            return this;
        }

        public void Despawn()
        {
            Chip chip = GetChip();
            if (chip != null)
            {
                chip.ParentRemove();
            }
            if (DespawnAction != null)
            {
                DespawnAction();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
