/*
 * Finds which neighbours of a water slot are dry and passes that to its BorderedTile so edge
 * sprites face dry sides; Initialize does nothing until slot is set.
 */
using UnityEngine;

namespace Match3Engine {
    public class Water : MonoBehaviour
    {
        public Slot slot;
        private BorderedTile _tile;

        private void Awake() {
            FieldAssistant.main.CacheItem(this);
            _tile = GetComponent<BorderedTile>();
        }

        private void OnDestroy() {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public void Initialize() {
            DetectBorders();
        }

        private void DetectBorders() {
            if (!slot)
                return;
            
            foreach (var first in Utils.DirMap) {
                var delta = first.Value; 
                // An entry is true where the neighbour has no water, so that side gets a border.
                _tile.Env[first.Key] = !FieldAssistant.main.GetWater(slot.x + delta[0], slot.y + delta[1]);
            }
                
            _tile.UpdateState();
        }
    }
}
