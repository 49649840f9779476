/*
 * A roller standing on the board like a block. Chips of its colour that are collected fly into it
 * (RollersMiniLogic) and charge it; when it holds its full charge it rolls off in its direction,
 * clearing every cell on its way to the edge of the board, and is gone. Matches and explosions do
 * not harm it.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class Roller : Block
    {
        /// <summary>
        /// The chip id it collects.
        /// </summary>
        public int color;
        public Transform luquidRoot;
        public float rollDelay = 0.08f;

        [HideInInspector]
        public int directionX;
        [HideInInspector]
        public int directionY;
        /// <summary>
        /// Chips needed to charge it.
        /// </summary>
        [HideInInspector]
        public int charge;
        /// <summary>
        /// Chips on their way or already in; it takes no more once this reaches the charge.
        /// </summary>
        [HideInInspector]
        public int powerNow;

        int _power;

        public bool charged { get { return powerNow >= charge; } }

        public override void Initialize()
        {
            _birth = SessionAssistant.EventCount;
            persistant = true;
            slot.gravity = false;
            powerNow = 0;
            _power = 0;
            UpdateLiquid();
        }

        /// <summary>
        /// A chip has arrived; the full roller starts rolling.
        /// </summary>
        public void AddPower(int amount)
        {
            _power = Mathf.Min(charge, _power + amount);
            UpdateLiquid();
            if (_power >= charge)
            {
                StartCoroutine(RollRoutine());
            }
        }

        void UpdateLiquid()
        {
            if (luquidRoot != null)
            {
                float fill = charge > 0 ? (float)_power / charge : 0f;
                luquidRoot.localScale = new Vector3(1f, fill, 1f);
            }
        }

        public override bool ProcessMatchIn() { return true; }

        public override bool ProcessExplodeIn() { return true; }

        public override bool ProcessMatchNear(int nearId) { return true; }

        public override bool ProcessClear() { return true; }

        IEnumerator RollRoutine()
        {
            SessionAssistant.main.matching++;
            PlayAnimation(Constants.ROLLER_MOVE_ANIM);

            Slot start = slot;
            FieldAssistant.main.field.blocks[start.x, start.y] = 0;
            start.gravity = true;
            start.SetBlock(null);
            transform.SetParent(null, true);
            SlotGravity.Reshading();

            int x = start.x + directionX;
            int y = start.y + directionY;
            while (x >= 0 && y >= 0 && x < FieldAssistant.fieldWidth && y < FieldAssistant.fieldHeight)
            {
                Slot next = FieldAssistant.main.GetSlot(x, y);
                Vector3 target = next != null ? next.transform.position
                    : transform.position + new Vector3(directionX, directionY, 0) * FieldAssistant.main.slotOffset;
                float t = 0f;
                Vector3 from = transform.position;
                while (t < rollDelay)
                {
                    t += Time.deltaTime;
                    transform.position = Vector3.Lerp(from, target, Mathf.Clamp01(t / rollDelay));
                    yield return null;
                }
                if (next != null)
                {
                    next.ProcessClear();
                }
                x += directionX;
                y += directionY;
            }

            PlayAnimation(Constants.ROLLER_DESTROY_ANIM);
            AudioAssistant.Shot(Constants.BLOCK_CRUSH_SOUND);
            SessionAssistant.main.matching--;
            Destroy(gameObject);
        }
    }
}
