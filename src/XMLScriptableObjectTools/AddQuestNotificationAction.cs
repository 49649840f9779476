/*
 * Looks up a quest by name and shows it in the game UI's quest notification for the given
 * duration, sliding from the left or the right. The step finishes right after the notification is
 * shown. ForceFinish resets the main camera target at default priority and then runs the same
 * Start.
 */
using Assets.Scripts.Quests;
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class AddQuestNotificationAction : ScActionBase
    {
        public string newQuestName = string.Empty;
        public float duration;

        public QuestAnimationType animationType;
        private UIQuestNotification _questNotification;

        public AddQuestNotificationAction()
        {

        }

        public override void Start()
        {
            base.Start();
            ShowNotification();
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            CameraController cam = GameController.Instance.GetMainCamera();
            cam.ResetTargetTransform(CameraController.CommandPriority.Default);
            Start();
        }

        private void ShowNotification()
        {
            var quest = QuestSystem.Instance.GetQuestByName(newQuestName);

            // If the name matches no quest, no notification appears, but Start still finishes the
            // step.
            if (quest == null)
                return;

            _questNotification = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").questNotification;
            // The last argument is true only for Right and false for Left.
            _questNotification.ShowNotification(quest, duration, animationType == QuestAnimationType.Right);
        }

        public enum QuestAnimationType
        {
            Left,
            Right
        }

    }
}
