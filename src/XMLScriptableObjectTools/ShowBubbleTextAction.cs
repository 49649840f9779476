/*
 * Shows a localized speech bubble over a named character for Duration seconds, then hides it when
 * the step ends. A forced finish also hides it.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class ShowBubbleTextAction : ScActionBase
    {
        public string CharacterName = "Alice";
        public string TextKey;
        public float Duration = 3;

        float _endTime;
        
        public override void Start()
        {
            base.Start();
            // The timer starts before the character lookup, so the step still lasts Duration
            // seconds when the character or game window is missing.
            _endTime = Time.time + Duration;
            var character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(CharacterName);
            string text = Language.Get(TextKey, "Phrases");
            // The phrase comes from the Phrases table before replacement by the text utility.
            text = TextUtils.ReplaceDialogueTextByUserInput(text);
            if (character != null)
            {
                var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

                if (gameWindow != null)
                {
                    gameWindow.dialogueBubble.Show(character, text);
                }
            }
        }

        public override void Finish()
        {
            base.Finish();
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameWindow != null)
            {
                gameWindow.dialogueBubble.Hide();
            }
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            if (gameWindow != null)
            {
                gameWindow.dialogueBubble.Hide();
            }
        }

        public override void Update()
        {
            // With the default of 3 seconds, a start at time 20 ends on the first frame after 23.
            if (_endTime < Time.time)
            {
                Finish();
            }
        }
    }
}
