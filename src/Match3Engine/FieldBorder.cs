/*
 * For its slot, marks each direction in Utils.DirMap as a border when no slot exists at that
 * offset, then refreshes the BorderedTile.
 */
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class FieldBorder : MonoBehaviour
    {
        public Slot slot;

        private BorderedTile _tile;

        void Awake()
        {
            _tile = GetComponent<BorderedTile>();
        }

        void OnDestroy()
        {

        }

        public void Initialize()
        {
            DetectBorders();
        }

        void DetectBorders()
        {
            if (!slot) return;

            foreach (var kp in Utils.DirMap)
            {
                var dir = kp.Value;

                // dir holds x and y offsets; a missing neighbour sets that side's flag to true.
                _tile.Env[kp.Key] = FieldAssistant.main.GetSlot(slot.x + dir[0], slot.y + dir[1]) == false;
            }

            _tile.UpdateState(true);
        }

    }
}
