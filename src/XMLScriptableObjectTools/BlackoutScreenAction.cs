/*
 * Shows the game UI's blackout screen with a text key. The step finishes once Duration seconds
 * plus the screen's animation time have passed.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class BlackoutScreenAction : ScActionBase
    {
        public string TextKey;
        public int Duration;
        private UIBlackoutScreen _blackoutScreen;
        private float _endTime;

        public BlackoutScreenAction()
        {
        }

        public override void Start()
        {
            base.Start();

            _endTime = float.MaxValue;
            _blackoutScreen = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").blackoutScreen;
            // For example, Time.time 100, Duration 3 and animDuration 0.5 give an end time of
            // 103.5.
            _endTime = Time.time + Duration + _blackoutScreen.animDuration;
            _blackoutScreen.Show(TextKey);
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
            // The comparison is strict, so the step finishes on the first frame after the end
            // time.
            if (_endTime < Time.time)
            {
                Finish();
            }
        }
    }
}
