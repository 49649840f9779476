/*
 * Covers a piece with breakable layers, follows its position and keeps it locked against swap,
 * match and replace until every layer is gone. Attaching saves the piece's own locks, lifts its
 * sprites and particles by 40 sorting orders and adds an overlay. Each hit in a new event removes
 * one layer. Removing the last layer restores the saved locks and sorting, then destroys the
 * cover. Any board change also schedules a recount of covered neighbours for the bordered tile.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Match3Engine
{
    public class Soil : Shell
    {
        public float chipScale = 1f;

        public Sprite chipOverlay;
        protected BorderedTile _tile;
        protected SpriteRenderer _midSr;
        protected SpriteRenderer _topSr;

        /// <summary>
        /// The piece's lock state before it was covered, written back when the last layer breaks.
        /// </summary>
        protected bool _defChipLockMatch = false;

        private string prevAnim;

        /// <summary>
        /// Last board-change counter seen. A new value means the neighbours may have changed.
        /// </summary>
        private int _prevChangesId;
        private bool _updateBorders;
        private float _nextUpdateTime;

        private void Awake()
        {
            FieldAssistant.main.CacheItem(this);
            _chip = GetComponent<Chip>();
            _sr = GetComponent<SpriteRenderer>();
            _tile = GetComponent<BorderedTile>();
            _birth = SessionAssistant.EventCount;
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        private void Update()
        {
            if (_prevChangesId != SessionAssistant.main.changes)
            {
                _prevChangesId = SessionAssistant.main.changes;
                _updateBorders = true;
            }
            // Border recounts run at most once every 0.2 s, each 0.1 s after scheduling, so a
            // burst of changes costs a single recount.
            if (_updateBorders && Time.time > _nextUpdateTime)
            {
                _updateBorders = false;
                _nextUpdateTime = Time.time + 0.2f;
                Invoke(nameof(DetectBorders), 0.1f);
            }
            if (_chip != null) transform.position = _chip.transform.position;
        }

        public override void SetChip(Chip chip)
        {
            _chip = chip;
            transform.SetParent(chip.transform, false);
            Initialize();
        }

        public override void Initialize()
        {
            if (_chip)
            {
                _defChipLockSwap = _chip.lockSwap;
                _defChipLockMatch = _chip.lockMatch;
                _defChipLockReplace = _chip.lockReplace;
                _chip.lockSwap = true;
                _chip.lockMatch = true;
                _chip.lockReplace = true;

                if (_chip.id != 20)
				{
					int maxSortingOrder = 0;
					// The cover is switched off during the lift, so its own child renderers are
					// skipped by the active-only search and only the piece's art moves.
					gameObject.SetActive(false);

					SpriteRenderer[] sprites = _chip.GetComponentsInChildren<SpriteRenderer>(false);
					foreach (SpriteRenderer spr in sprites)
					{
						spr.sortingOrder += 40; //higher than pot top
						if (spr.sortingOrder > maxSortingOrder) maxSortingOrder = spr.sortingOrder;
					}

					ParticleSystem[] particles = _chip.GetComponentsInChildren<ParticleSystem>(false);
					foreach (ParticleSystem particle in particles)
					{
						particle.GetComponent<Renderer>().sortingOrder += 40; //higher than pot top
					}

					gameObject.SetActive(true);
					_chip.PlayAnimation("Locked", false);
					// The overlay sits one order above the highest lifted sprite. A sprite at 5
					// goes to 45, and the overlay goes to 46.
					_midSr = Utils.CreateChildSprite(transform, "MidSr", maxSortingOrder + 1);
                    _midSr.sprite = chipOverlay;
                }
            }

            SetPower(power);
            DetectBorders();
        }

        public override void SetPower(int power)
        {
            // Power counts layers and never drops below 0. The top sprite shows from two layers
            // up: power 2 uses sprites[0] and power 3 uses sprites[1].
            this.power = Mathf.Max(0, power);

            if (this.power > 1)
            {
                if (_topSr == null)
                    _topSr = Utils.CreateChildSprite(transform, "TopSr", _sr.sortingOrder + 2);
                _topSr.sprite = sprites[this.power - 2];
            }
            else if (_topSr)
            {
                Destroy(_topSr);
            }
        }

        public override bool ProcessMatchIn()
        {
            StartCoroutine(TryDestroyFunction());
            // Returns true unless the piece is a bonus with at most one layer left. Explosions and
            // nearby matches use the same rule.
            return !GetChip().bonus || power > 1;
        }

        public override bool ProcessExplodeIn()
        {
            StartCoroutine(TryDestroyFunction());
            return !GetChip().bonus || power > 1;
        }

        public override bool ProcessMatchNear(int nearId)
        {
            if (GetChip())
            {
                StartCoroutine(TryDestroyFunction());
                return !GetChip().bonus || power > 1;
            }
            return false;
        }

        protected override IEnumerator TryDestroyFunction()
        {
            // At most one layer breaks per event, and none in the event the cover was made,
            // because Awake sets _birth.
            if (_birth != SessionAssistant.EventCount)
            {
                if (power > 0)
                {
                    _birth = SessionAssistant.EventCount;
                    SetPower(power - 1);
                    PoolManager.Instance.SoilCrushEffect_Pool.GetObject().Spawn(null, transform.position);

                    AudioAssistant.Shot(CrushSoundName);

                    if (power == 0)
                    {
                        _chip.lockSwap = _defChipLockSwap;
                        _chip.lockMatch = _defChipLockMatch;
                        _chip.lockReplace = _defChipLockReplace;
                        _chip.shell = null;

                        SpriteRenderer[] sprites = _chip.id != 20 ? _chip.GetComponentsInChildren<SpriteRenderer>() : new SpriteRenderer[0];
                        foreach (SpriteRenderer spr in sprites)
                        {
                            spr.sortingOrder -= 40; //return sorting order back
                        }

                        ParticleSystem[] particles = _chip.id != 20 ? _chip.GetComponentsInChildren<ParticleSystem>(false) : new ParticleSystem[0];
                        foreach (ParticleSystem particle in particles)
                        {
                            particle.GetComponent<Renderer>().sortingOrder -= 40;
                        }

                        gameObject.SetActive(false);
                        _chip.PlayAnimation("Idle", false);
                        Destroy(gameObject);
                    }
                }
            }
            yield break;
        }

        private void DetectBorders()
        {
            if (!_chip || !_chip.parentSlot) return;
            Slot s = _chip.parentSlot.slot;
            foreach (var kv in Utils.DirMap)
            {
                int[] arr = kv.Value;
                Slot near = FieldAssistant.main.GetSlot(s.x + arr[0], s.y + arr[1]);
                if (near != null && near.GetChip() != null)
                {
                    // A side is false only when the neighbour's piece has id 12 or carries a Soil
                    // shell. Empty or missing neighbours count as true.
                    _tile.Env[kv.Key] = near.GetChip().id != 12 && (near.GetChip().shell == null || !(near.GetChip().shell is Soil));
                }
                else
                {
                    _tile.Env[kv.Key] = true;
                }
            }
            _tile.UpdateState();
        }
    }
}
