/*
 * A cover over a chip (ice, soil). While it holds, the chip cannot be swapped or replaced; each
 * match on or beside the chip, or an explosion on it, takes one layer of power away (at most one
 * per event), and when the last layer breaks the chip is free again. The Process methods return
 * true when the shell took the hit, so the chip itself is spared.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class Shell : MonoBehaviour
    {
        public int power = 1;
        /// <summary>
        /// A strong shell stops spreading pieces (honey) from taking the cell.
        /// </summary>
        public bool blocker;
        public Sprite[] sprites;
        public string CrushSoundName = Constants.ICE_CRUSH_SOUND;

        protected Chip _chip;
        protected SpriteRenderer _sr;
        protected int _birth = -1;
        protected bool _defChipLockSwap;
        protected bool _defChipLockReplace;

        public Chip GetChip()
        {
            return _chip;
        }

        public virtual void SetChip(Chip chip)
        {
            _chip = chip;
            transform.SetParent(chip.transform, false);
            transform.localPosition = Vector3.zero;
            Initialize();
        }

        public virtual void Initialize()
        {
            if (_sr == null)
            {
                _sr = GetComponent<SpriteRenderer>();
            }
            _birth = SessionAssistant.EventCount;
            if (_chip)
            {
                _defChipLockSwap = _chip.lockSwap;
                _defChipLockReplace = _chip.lockReplace;
                _chip.lockSwap = true;
                _chip.lockReplace = true;
            }
            SetPower(power);
        }

        public virtual void SetPower(int power)
        {
            this.power = Mathf.Max(0, power);
            if (_sr == null)
            {
                _sr = GetComponent<SpriteRenderer>();
            }
            if (_sr != null && sprites != null && this.power > 0 && this.power <= sprites.Length)
            {
                _sr.sprite = sprites[this.power - 1];
            }
        }

        public virtual bool ProcessMatchIn()
        {
            StartCoroutine(TryDestroyFunction());
            return true;
        }

        public virtual bool ProcessExplodeIn()
        {
            StartCoroutine(TryDestroyFunction());
            return true;
        }

        public virtual bool ProcessMatchNear(int nearId)
        {
            if (_chip == null)
            {
                return false;
            }
            StartCoroutine(TryDestroyFunction());
            return true;
        }

        /// <summary>
        /// Breaks every layer at once.
        /// </summary>
        public virtual bool ProcessClear()
        {
            _birth = -1;
            power = 1;
            StartCoroutine(TryDestroyFunction());
            return true;
        }

        protected virtual IEnumerator TryDestroyFunction()
        {
            if (_birth == SessionAssistant.EventCount || power <= 0)
            {
                yield break;
            }
            _birth = SessionAssistant.EventCount;
            SetPower(power - 1);
            MonoSingleton<PoolManager>.Instance.IceCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            AudioAssistant.Shot(CrushSoundName);

            if (power == 0)
            {
                if (_chip)
                {
                    _chip.lockSwap = _defChipLockSwap;
                    _chip.lockReplace = _defChipLockReplace;
                    _chip.shell = null;
                }
                Destroy(gameObject);
            }
        }
    }
}
