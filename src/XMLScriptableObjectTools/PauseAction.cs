/*
 * Holds the quest step either for Duration seconds or until the player presses the dialogue
 * window's accept button, chosen by WaitForAnyKey.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class PauseAction : ScActionBase
    {
        public float Duration;
        public bool WaitForAnyKey;

        float _endTime;
    
        public override void Start()
        {
            base.Start();

            if (WaitForAnyKey)
            {
                var dialogueWindow = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
                dialogueWindow.ShowAcceptButton(OnAcceptButtonClick);
            }
            else
            {
                // Example: if Start runs at Time.time 10 with a Duration of 2.5, _endTime is 12.5,
                // and the step ends on the first frame after 12.5.
                _endTime = Time.time + Duration;
            }
        }
    

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // In button mode only OnAcceptButtonClick can end the step, whatever Duration holds.
            if (WaitForAnyKey)
            {
                return;
            }

            // The comparison is strict, so a Duration of 0 still lasts until a later frame where
            // time has advanced.
            if (_endTime < Time.time)
            {
                Finish();
            }
        }

        private void OnAcceptButtonClick()
        {
            Finish();
        }
    }
}
