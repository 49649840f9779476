/*
 * A bomb piece, born from a match of four or more. When it is destroyed it explodes every cell
 * within its radius (a diamond: |dx| + |dy| <= Radius + 1), the cells farther away a little
 * later, and reports its energy to the session logic. A bomb cannot go off in the event that made
 * it. explosionMap holds the cell offsets for each radius, 0 to Constants.BOMB_MAX_RADIUS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Bomb : ChipBehaviour
    {
        public static readonly int[][,] explosionMap = BuildExplosionMaps(Constants.BOMB_MAX_RADIUS);

        public int Radius;
        /// <summary>
        /// Passed to CollectEnergy when the bomb goes off.
        /// </summary>
        public int energy = 2;

        Chip _chip;
        int _birth;

        void Awake()
        {
            _chip = GetComponent<Chip>();
            _chip.chipType = "Bomb";
            _chip.powerup = Chip.PowerupType.Bomb;
            _chip.bonus = true;
            _chip.lockMatch = true;
        }

        public override Chip GetChip() { return _chip; }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            _birth = SessionAssistant.EventCount;
            _chip.PlayAnimation(Constants.CHIP_APPEAR_ANIM);
            _chip.PlayAnimation(Constants.CHIP_IDLE_ANIM, true);
            FieldAssistant.main.allBombs.Add(this);
            FieldAssistant.main.CacheItem(this);
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            _chip.StopAnimation();
            FieldAssistant.main.allBombs.Remove(this);
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.allBombs.Remove(this);
                FieldAssistant.main.RemoveCachedItem(this);
            }
        }

        private IEnumerator DestroyChipFunction()
        {
            if (_birth == SessionAssistant.EventCount || _chip.parentSlot == null)
            {
                _chip.destroing = false;
                yield break;
            }

            matching = true;
            int radius = Mathf.Clamp(Radius, 0, explosionMap.Length - 1);
            int crush = Mathf.Min(radius, Constants.BombCrushSounds.Length - 1);
            _chip.PlayAnimation(Constants.CHIP_DESTROY_ANIM);
            AudioAssistant.Shot(Constants.BombCrushSounds[crush]);
            PoolManager pools = MonoSingleton<PoolManager>.Instance;
            if (crush < pools.BombCrushEffect_Pools.Count)
            {
                pools.BombCrushEffect_Pools[crush].GetObject().Spawn(null, transform.position);
            }

            Slot center = _chip.parentSlot.slot;
            int sx = center.x;
            int sy = center.y;

            // The bomb leaves its cell before the blast, so the blast does not reach it again.
            _chip.ParentRemove();
            center.ProcessExplode();

            foreach (Slot s in FieldAssistant.main.GetSlotsForMap(sx, sy, explosionMap[radius]))
            {
                if (s == center)
                {
                    continue;
                }
                int distance = Mathf.Abs(s.x - sx) + Mathf.Abs(s.y - sy);
                s.Invoke("ProcessExplode", 0.05f * distance);
            }

            SessionAssistant.logic.CollectEnergy(energy, this);

            yield return new WaitForSeconds(0.35f);
            matching = false;
            Despawn();
        }

        static int[][,] BuildExplosionMaps(int maxRadius)
        {
            int[][,] maps = new int[maxRadius + 1][,];
            for (int r = 0; r <= maxRadius; r++)
            {
                int reach = r + 1;
                List<int[]> cells = new List<int[]>();
                for (int dx = -reach; dx <= reach; dx++)
                {
                    for (int dy = -reach; dy <= reach; dy++)
                    {
                        if (Mathf.Abs(dx) + Mathf.Abs(dy) <= reach)
                        {
                            cells.Add(new[] { dx, dy });
                        }
                    }
                }
                int[,] map = new int[cells.Count, 2];
                for (int i = 0; i < cells.Count; i++)
                {
                    map[i, 0] = cells[i][0];
                    map[i, 1] = cells[i][1];
                }
                maps[r] = map;
            }
            return maps;
        }
    }
}
