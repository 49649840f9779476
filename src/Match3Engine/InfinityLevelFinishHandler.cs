/*
 * A LevelFinishHandler subclass that adds nothing and keeps all base behavior.
 */
using UnityEngine;

namespace Match3Engine {
    public class InfinityLevelFinishHandler : LevelFinishHandler {        
    }
}
