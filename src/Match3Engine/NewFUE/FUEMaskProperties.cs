/*
 * Serializable settings for the tutorial mask: switches, texture, layout vectors, flips, mirrors,
 * opacity and additive amount. The copy constructor lets an action change a field, as
 * FUEUseEnergyAction does with mirrorY, without touching the shared step data.
 */
using System;
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [Serializable]
    public class FUEMaskProperties
    {
        public bool isOn;
        public bool applyOnAWake;
        public Texture2D texture;

        [HideInInspector]
        public Vector2 position;
        public Vector2 size;
        public Vector2 pivot;

        [HideInInspector]
        public Vector2 scale;
        public Vector2 slice;
        public bool flipXY;
        public bool mirrorX;
        public bool mirrorY;
        public float opacity;
        public float additive;

        public FUEMaskProperties()
        {
        }

        /// <summary>
        /// Copies all thirteen fields one by one, and texture keeps the same asset reference. A
        /// field added to the class must be added here as well, or copies get its default.
        /// </summary>
        public FUEMaskProperties(FUEMaskProperties copied)
        {
            isOn = copied.isOn;
            slice = copied.slice;
            applyOnAWake = copied.applyOnAWake;
            texture = copied.texture;
            position = copied.position;
            size = copied.size;
            pivot = copied.pivot;
            scale = copied.scale;
            flipXY = copied.flipXY;
            mirrorX = copied.mirrorX;
            mirrorY = copied.mirrorY;
            opacity = copied.opacity;
            additive = copied.additive;
        }
    }
}
