/*
 * Asks the player to type a string, such as a name, in the user input popup and stores it in the
 * game controller under inputStringKey. Start opens the popup with a localized prompt from the
 * Dialogues table. OnTextEnter saves the entry, and Update ends the step once the popup is
 * completely closed. If the step is forced to end, defaultValue is stored instead, so the key
 * always holds a value afterwards.
 */

namespace XMLScriptableObjectTools
{
    public class SetUserStringAction : ScActionBase
    {
        public string inputStringKey;
        public string defaultValue;
        public string localizationTextKey;
        public int characterLimit;
        /// <summary>
        /// When positive, this step number is sent to analytics when the popup opens and the next
        /// number when text is entered; for 5 that is 5 and then 6. A value of zero or less sends
        /// nothing.
        /// </summary>
        public int analyticsStep;
    
        UIUserInputWindow _userInputWindow;

        public override void Start()
        {
            base.Start();
            _userInputWindow = UIMainController.Instance.GetWindow<UIUserInputWindow>("UserInput");
            string text = Language.Get(this.localizationTextKey, "Dialogues");
            UserInputPopupParameters userInputPopupParameters = new UserInputPopupParameters
            {
                Text = text,
                CharacterLimit = this.characterLimit,
                InitialValue = this.defaultValue
            };
            _userInputWindow.OpenPopup(OnTextEnter, userInputPopupParameters);
            // Analytics is sent only when an AnalyticsController instance already exists.
            if (analyticsStep > 0 && MonoSingleton<AnalyticsController>.HasInstance)
            {
                MonoSingleton<AnalyticsController>.Instance.SendTutorialSequence(analyticsStep);
            }
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            SetDefaultValue();
            base.ForceFinish();
        }

        public override void Update()
        {
            if (_userInputWindow.IsWindowCompletelyClosed())
            {
                Finish();
            }
        }

        private void OnTextEnter(PopupCallbackParameters obj)
        {
            string text = obj.CustomData as string;
            // Null or empty input falls back to defaultValue, so an entry of "" stores the
            // default.
            MonoSingleton<GameController>.Instance.SetUserInput(inputStringKey, string.IsNullOrEmpty(text) ? defaultValue : text);
            if (analyticsStep > 0 && MonoSingleton<AnalyticsController>.HasInstance)
            {
                MonoSingleton<AnalyticsController>.Instance.SendTutorialSequence(analyticsStep + 1);
            }
        }

        private void SetDefaultValue()
        {
            MonoSingleton<GameController>.Instance.SetUserInput(inputStringKey, defaultValue);
        }
    }
}
