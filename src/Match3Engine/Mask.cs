/*
 * Holds a 32-bit mask in which bit n stands for layer n. It is built from layer numbers and
 * changed in place. AddLayer, RemoveLayer and Invert mutate the same instance and return it, so
 * calls can be chained. GetBitMask does the number-to-bit conversion.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Mask
    {
        private const int ALL_LAYERS = -1;

        private int _mask;

        /// <summary>
        /// With no arguments, layers is empty and the mask starts at 0.
        /// </summary>
        public Mask(params int[] layers)
        {
            _mask = GetBitMask(layers);
        }

        public bool HasLayer(int layer)
        {
            // There is no range check here, and C# masks an int shift count to its low 5 bits:
            // layer 32 tests bit 0, and -1 tests bit 31.
            return (_mask & (1 << layer)) != 0;
        }

        public Mask AddLayer(int layer)
        {
            if (layer < 0 || layer > 31) {
                Debug.LogError("Layer out of range [0-31]");
                return this;
            }

            _mask |= 1 << layer;
            return this;
        }

        public Mask RemoveLayer(int layer)
        {
            if (layer < 0 || layer > 31) {
                Debug.LogError("Layer out of range [0-31]");
                return this;
            }

            _mask &= ~(1 << layer);
            return this;
        }

        public Mask Invert()
        {
            // Flips all 32 bits, so a mask of layers 0 and 3 (value 9) becomes every layer except
            // those two.
            _mask = ~_mask;
            return this;
        }

        public static int GetBitMask(params int[] layers)
        {
            int mask = 0;
            // Reads only the first 32 entries and skips out-of-range layers without logging,
            // unlike AddLayer. Duplicates set the same bit again. For layers 0 and 3, the result
            // is 1 | 8 = 9.
            for (int i = 0, minLen = Mathf.Min(32, layers.Length); i < minLen; ++i) {
                if (layers[i] >= 0 && layers[i] <= 31) {
                    mask |= 1 << layers[i];
                }
            }

            return mask;
        }
    }
}
