using UnityEngine;

namespace XMLScriptableObjectTools
{
    /// <summary>
    /// Turns a named character to the stored direction value through its movement controller and
    /// finishes in the same frame. A character that cannot be found is skipped.
    /// </summary>
    public class SetDirectionAction : ScActionBase
    {
        public string characterName;
        public int direction;

        public override void Start()
        {
            base.Start();
            RotateCharacter();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            RotateCharacter();
        }

        private void RotateCharacter()
        {
            var character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(characterName);

            // Uses the object's implicit bool test, so a missing character skips the turn and no
            // error is raised.
            if (character)
            {
                character.MovementController.SetDirection(direction);
            }
        }
    }
}
