/*
 * Runs a ground tile under the board. It can hold a lock of several levels, shown by sprites, and
 * jewel coins. Each hit peels one lock level. A hit on an unlocked tile either hands its coins to
 * the session logic or plays the crush and removes the tile. Its border sprite is rebuilt from its
 * neighbours whenever the session's change counter moves. Refreshes are throttled so that bursts
 * of changes cause few rebuilds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Ground : ChipBehaviour
    {
        public Sprite[] sprites;

        public Sprite[] locksSprites;
        public Sprite[] jewelsSprites;
        /// <summary>
        /// Remaining lock levels. Values from 1 up pick locksSprites[LockPower - 1].
        /// </summary>
        public int LockPower;
        public int Jewels;

        BorderedTile _tile;
        SpriteRenderer _sr;
        SpriteRenderer _midSr;
        SpriteRenderer _topSr;
        Chip _chip;

        int _prevChangesId;
        bool _updateBorders;
        /// <summary>
        /// Earliest time the next border refresh may be scheduled.
        /// </summary>
        float _nextUpdateTime;

        private void Awake()
        {
            _chip = GetComponent<Chip>();
            _chip.friable = true;

            _chip.lockSwap = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;

            FieldAssistant.main.CacheItem(this);
            _sr = GetComponent<SpriteRenderer>();
            _tile = GetComponent<BorderedTile>();
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        private void Update()
        {
            // Notes that the board changed since the last check.
            if(_prevChangesId != SessionAssistant.main.changes)
            {
                _prevChangesId = SessionAssistant.main.changes;
                _updateBorders = true;
            }
            // Runs at most one refresh every 0.2 s, delayed by 0.1 s so the board can settle
            // first.
            if(_updateBorders && Time.time > _nextUpdateTime)
            {
                _updateBorders = false;
                _nextUpdateTime = Time.time + 0.2f;
                Invoke(nameof(UpdateBorders), 0.1f);
            }
        }

        public void Initialize()
        {
            // The tile sprite is chosen by chip id and set only when that id has a sprite.
            if (_chip.id < sprites.Length)
            {
                _sr.sprite = sprites[_chip.id];
            }

            SetLockPower(LockPower);

            UpdateBorders();
        }

        public override Chip GetChip() => _chip;

        public void SetLockPower(int power)
        {
            // Clamped at 0. The lock overlay is created on first use, one sorting step above the
            // jewel layer. Example: power 2 shows locksSprites[1].
            LockPower = Mathf.Max(0, power);
            if (LockPower > 0)
            {
                if (_topSr == null)
                {
                    _topSr = Utils.CreateChildSprite(transform, "TopSr", _sr.sortingOrder + 4);
                }
                _topSr.sprite = locksSprites[LockPower - 1];
            }
            else if (_topSr)
            {
                Destroy(_topSr);
            }
        }

        public void SetJewels(int count)
        {
            // Same scheme as the lock, with the layer at sortingOrder + 3, below the lock.
            Jewels = Mathf.Max(0, count);
            if (Jewels > 0)
            {
                if (_midSr == null)
                {
                    _midSr = Utils.CreateChildSprite(transform, "MidSr", _sr.sortingOrder + 3);
                }
                _midSr.sprite = jewelsSprites[Jewels - 1];
            }
            else if (_midSr)
            {
                Destroy(_midSr);
            }
        }

        private void ClearChipFunction()
        {
            // Removes every lock level at once and then runs the normal destruction.
            // DestroyChipFunction removes only one level per hit.
            _chip.lockDestroy = false;
            SetLockPower(0);
            StartCoroutine(DestroyChipFunction());
        }

        IEnumerator DestroyChipFunction()
        {
            if (LockPower <= 0)
            {
                // Unlocked tile: coins are offered to the level goal first.
                matching = true;
                if (Jewels > 0)
                {
                    var logic = SessionAssistant.logic;
                    var logicItem = new CollectItemData
                    {
                        id = _chip.id,
                        item = transform,
                        bornPos = transform.position,
                        objGenerator = () => MonoSingleton<PoolManager>.Instance.GroundCoin_Pool.GetObject().Spawn(null, Vector3.down * 100.0f).gameObject
                    };

                    // If the logic accepts the coins, the tile is removed at once without the
                    // crush animation. Otherwise it falls through to the crush.
                    if (logic.Collect(logicItem))
                    {
                        matching = false;
                        _chip.ParentRemove();
                        Destroy(gameObject);
                        yield break;
                    }
                }
                yield return StartCoroutine(DestroyChipNowRoutine());
            }
            else
            {
                // Locked tile: one level goes, the engine's destruction is cancelled and a
                // block-crush effect plays.
                SetLockPower(LockPower - 1);

                _chip.destroing = false;
                MonoSingleton<PoolManager>.Instance.BlockCrushEffect_Pool.GetObject().Spawn(null, transform.position);

                // Once the last level is gone, the next hit can destroy the tile.
                if (LockPower == 0)
                {
                    _chip.lockDestroy = false;
                }
            }
        }

        IEnumerator DestroyChipNowRoutine()
        {
            Animation anim = GetComponent<Animation>();
            _chip.PlayAnimation("Destroy", false);
            AudioAssistant.Shot("ChipCrush", 0f);

            SetJewels(0);

            // Only ids 0 to 5 get a crush effect, each from its own pool.
            if (_chip.id <= 5)
            {
                MonoSingleton<PoolManager>.Instance.BerryCrushEffect_Pools[_chip.id].GetObject().Spawn(null, transform.position);
            }

            yield return new WaitForSeconds(0.1f);

            // Frees the slot after 0.1 s. The object itself is destroyed only when the animation
            // ends.
            matching = false;
            _chip.ParentRemove();
            WaitWhile wait_anim = new WaitWhile(() => anim.isPlaying);
            yield return wait_anim;
            Destroy(gameObject);
        }

        void UpdateBorders()
        {
            if (!_chip || !_chip.parentSlot)
                return;
            var slot = _chip.parentSlot.slot;
            foreach(var map in Utils.DirMap)
            {
                var dir = map.Value;
                var nextSlot = FieldAssistant.main.GetSlot(slot.x + dir[0], slot.y + dir[1]);
                if (nextSlot != null && nextSlot.GetChip() != null)
                {
                    // A side counts as open (true) unless the neighbour chip has id 12 or has a
                    // Soil shell. A missing slot or an empty slot also counts as open.
                    _tile.Env[map.Key] = nextSlot.GetChip().id != 12 && !((nextSlot.GetChip().shell is Soil) && nextSlot.GetChip().shell);
                }
                else
                {
                    _tile.Env[map.Key] = true;
                }
            }
            _tile.UpdateState(false);
        }
    }
}
