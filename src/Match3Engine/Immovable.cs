/*
 * Base for pieces fixed to a single slot: it holds the slot and id, and each subclass sets up its
 * cell in Initialize.
 */
using UnityEngine;

namespace Match3Engine
{
    public abstract class Immovable : MonoBehaviour
    {
        public Slot slot;
        public int id;
        public abstract void Initialize();
    }
}
