/*
 * Shows lock overlays that match a lock's power, and on crush spawns a pooled crush effect at the
 * lock's position and plays its sound.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Locker : MonoBehaviour
    {
        public int power;
        public SpriteRenderer SrVert;
        public SpriteRenderer SrHor;

        public void SetPower(int power)
        {
            // Power is floored at 0. Power 1 shows only the vertical sprite, power 2 or more shows
            // both, and 0 hides both.
            this.power = Mathf.Max(0, power);
            SrHor.enabled = this.power > 1;
            SrVert.enabled = this.power > 0;
        }

        public void Crush()
        {
            PoolManager.Instance.LockCrushEffect_Pool.GetObject().Spawn(null, transform.position);
            AudioAssistant.Shot("RopeCrush", 0f);
        }
    }
}
