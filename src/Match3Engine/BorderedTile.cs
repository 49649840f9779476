/*
 * Draws corner border sprites for a tile from a record of which neighbouring sides need a border.
 * Env holds one flag per direction; UpdateState folds the flags into a bit mask and redraws only
 * when that mask changes. For each corner it combines the flags of that corner's nearby directions
 * and looks up the combination in Utils.GroundBorderMasks to pick a sprite or hide the corner.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine {
    public class BorderedTile : MonoBehaviour
    {
        const int ADD_INDEX_BORDER = 3;
        const int ADD_INDEX_PARENT = 1;
        const int ADD_INDEX_CHILD = 4;
        
        /// <summary>
        /// Keys are single-bit direction flags that GetEnvMask ORs into one mask; a value is true
        /// when that side needs a border.
        /// </summary>
        public Dictionary<int, bool> Env;
        
        public Sprite[] ltBorderSprites;
        public Sprite[] lbBorderSprites;
        public Sprite[] rtBorderSprites;
        public Sprite[] rbBorderSprites;

        /// <summary>
        /// Indexed by the integer value of a Utils.TileBorder, so the array order must follow that
        /// enum.
        /// </summary>
        public SpriteRenderer[] borders;

        private Dictionary<Utils.TileBorder, Sprite[]> borderSprites;
        private int _prevEnvMask = 0;
        private readonly Dictionary<Utils.TileBorder, SpriteRenderer> addBorders = new Dictionary<Utils.TileBorder, SpriteRenderer>();

        void Awake()
        {
            Env = new Dictionary<int, bool>(8);
            borderSprites = new Dictionary<Utils.TileBorder, Sprite[]>
            {
                { Utils.TileBorder.LeftTop, ltBorderSprites },
                { Utils.TileBorder.LeftBottom, lbBorderSprites },
                { Utils.TileBorder.RightTop, rtBorderSprites },
                { Utils.TileBorder.RightBottom, rbBorderSprites },
            };
        }

        private int GetEnvMask()
        {
            var mask = 0;
            foreach (var item in Env)
            {
                if (item.Value)
                    mask |= item.Key;
            }
            return mask;
        }

        public void UpdateState(bool isFieldBorder = false)
        {
            var tmp = 0;
            var envMask = GetEnvMask();
            // An unchanged mask skips the update; since the previous mask starts at 0, a first
            // call with no true entries changes nothing.
            if (envMask != _prevEnvMask) 
                _prevEnvMask = envMask;
            else
                return;
                
            foreach (var item in Utils.GroundBorderNears)
            {
                var side = item.Key;
                var nears = item.Value;
                
                tmp = 0;
                // Every near key must already be present in Env, or the lookup throws.
                foreach (var near in nears)
                    if (Env[near])
                        tmp |= near;
                
                var borderIndex = System.Array.IndexOf(Utils.GroundBorderMasks[side], tmp);
                var border = borders[(int)side];
                SpriteRenderer addBorder;
                addBorders.TryGetValue(side, out addBorder);
                if (addBorder != null)
                    addBorder.enabled = false;
                // A combination not listed in GroundBorderMasks hides that corner.
                if (borderIndex >= 0) {
                    border.enabled = true;
                    
                    // At the field edge, pattern 3 is split into a parent sprite at index 1 and a
                    // child copy at index 4, so each sprite array needs at least five entries.
                    if (isFieldBorder && borderIndex == ADD_INDEX_BORDER)
                    {
                        if (addBorder == null)
                        {
                            addBorder = Instantiate<SpriteRenderer>(border, border.transform);
                            addBorders[side] = addBorder;
                            addBorder.transform.localScale = new Vector3(1, 1, 1);
                            addBorder.transform.localPosition = new Vector3(0, 0, 0);
                        }
                        addBorder.enabled = true;
                        addBorder.sprite = borderSprites[side][ADD_INDEX_CHILD];
                        border.sprite = borderSprites[side][ADD_INDEX_PARENT];
                    }
                    else
                        border.sprite = borderSprites[side][borderIndex];
                }
                else
                    border.enabled = false;
            }
        }
    }
}
