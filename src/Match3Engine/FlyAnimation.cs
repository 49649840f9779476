/*
 * Base for an item that flies from where it is to a point (a collect-panel slot, a bottle).
 * FlyTo starts the flight and returns its length in seconds, so callers can wait for it;
 * endCallback runs when the item arrives.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public abstract class FlyAnimation : MonoBehaviour
    {
        public abstract float FlyTo(Vector3 pos, float scale = 1f, float timeScale = 1f, Action endCallback = null);
    }
}
