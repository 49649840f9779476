/*
 * Removes the named character from the scene and finishes immediately; a forced finish removes it
 * too.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class RemoveCharacterAction : ScActionBase
    {
        public string characterName;

        public override void Start()
        {
            base.Start();
            RemoveCharacter();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            RemoveCharacter();
        }

        private void RemoveCharacter()
        {
            MonoSingleton<GameController>.Instance.Characters.RemoveCharacterFromScene(characterName);
        }
    }
}
