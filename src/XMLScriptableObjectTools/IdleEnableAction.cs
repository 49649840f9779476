/*
 * Turns a named character's AI idle behaviour on or off according to enable and finishes in the
 * same frame. A forced finish applies the same setting.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class IdleEnableAction : ScActionBase
    {
        public string Character = "Alice";
        public bool enable;

        public override void Start()
        {
            base.Start();

            EnableIdle();
        }

        private void EnableIdle()
        {
            var character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(Character);

            if (character != null && character.CharacterAI != null)
            {
                character.CharacterAI.Enable(enable);
                Finish();
                return;
            }
            else
            {
                // A missing character or AI is only logged when the general settings have debug
                // mode on; otherwise it is skipped silently.
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogErrorFormat(
                        "ActionIdleEnable: character or MainCharacterAI script is null. {0}", Character);
                }
            }
            
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            EnableIdle();
        }
    }
}
