/*
 * Places a wall between two neighbouring slots: h puts it between (x, y) and the slot above,
 * otherwise between (x, y) and the slot to its right. Initialize records the wall on both slots,
 * each from its own side, and the wall object removes itself if either slot is missing. The wall
 * is registered in the field cache from Awake until it is destroyed.
 */
using UnityEngine;

namespace Match3Engine {

    public class Wall : MonoBehaviour {

        public bool h;
        public int x = 4;
        public int y = 3;

        private void Awake() {
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy() {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize() {
            if (h) {
                if (FieldAssistant.main.field.slots[x, y] && FieldAssistant.main.field.slots[x, y + 1]) {
                    FieldAssistant.main.GetNearSlot(x, y, Side.Top).SetWall(Side.Bottom);
                    FieldAssistant.main.GetSlot(x, y).SetWall(Side.Top);
                } else {
                    Destroy(gameObject);
                }
            }

            if (!h) {
                if (FieldAssistant.main.field.slots[x, y] && FieldAssistant.main.field.slots[x+1, y]) {
                    FieldAssistant.main.GetNearSlot(x, y, Side.Right).SetWall(Side.Left);
                    FieldAssistant.main.GetSlot(x, y).SetWall(Side.Right);
                }
                else {
                    Destroy(gameObject);
                }
            }
        }
    }
}
