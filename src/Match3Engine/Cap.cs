/*
 * A cap holding extra moves. It cannot be matched; a match beside it or an explosion on it opens
 * it, and the moves it holds are added to the level.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Initialize arms the cap: it locks matching, marks it friable, hooks ProcessMatchNear and
    /// shows MovesCount in countText. A match beside it calls DestroyChip, which starts
    /// DestroyChipFunction; that adds the moves at once, keeps the cap in its cell for 0.1 s, then
    /// frees the cell and despawns once the animation ends.
    /// </summary>
    public class Cap : ChipBehaviour
    {
        public int MovesCount;
        public TextMesh countText;

        Chip _chip;
        int _birth;

        void Awake()
        {
            _chip = GetComponent<Chip>();
            _chip.chipType = Constants.CAP;
        }

        public override Chip GetChip() { return _chip; }

        public void Initialize()
        {
            _birth = SessionAssistant.EventCount;
            _chip.lockMatch = true;
            _chip.friable = true;
            _chip.onMatchNear = ProcessMatchNear;
            if (countText != null)
            {
                // The text is set only here, so a later change to MovesCount is not shown.
                countText.text = MovesCount.ToString();
            }
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            _chip.onMatchNear = null;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            if (FieldAssistant.main)
            {
                FieldAssistant.main.RemoveCachedItem(this);
            }
        }

        bool ProcessMatchNear(int nearId)
        {
            _chip.DestroyChip();
            return true;
        }

        private IEnumerator DestroyChipFunction()
        {
            // A destroy request in the event that set the cap up is refused, and destroing is
            // reset so a later one works.
            if (_birth == SessionAssistant.EventCount)
            {
                _chip.destroing = false;
                yield break;
            }

            matching = true;
            _chip.PlayAnimation(Constants.CHIP_DESTROY_ANIM);
            AudioAssistant.Shot(Constants.CHIP_CRUSH_SOUND);

            if (SessionAssistant.logic != null && MovesCount > 0)
            {
                SessionAssistant.MovesCount += MovesCount;
            }

            yield return new WaitForSeconds(0.1f);
            matching = false;
            // The cell is freed before the wait on the animation, so it is empty while the destroy
            // animation still plays.
            _chip.ParentRemove();
            yield return new WaitWhile(() => _chip.AnimationIsPlaying);
            Despawn();
        }
    }
}
