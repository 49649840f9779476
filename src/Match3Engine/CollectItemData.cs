/*
 * Carries what the collect logic needs about an item being collected, such as its id, transform
 * and starting position.
 */
using System;
using UnityEngine;

namespace Match3Engine {
    public class CollectItemData {
        public int id;
        public Transform item;
        public Vector3 bornPos;
        public Vector3 punchDir;
        public Func<GameObject> objGenerator;
        public bool manual;
        public bool simple;
    }
}
