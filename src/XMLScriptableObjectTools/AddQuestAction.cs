/*
 * Start and Finish just defer to the base class. ForceFinish first resets the main camera's target
 * at default priority and then runs Start.
 */
using UnityEngine;

namespace XMLScriptableObjectTools
{
    public class AddQuestAction : ScActionBase
    {
        public string newQuestName;

        public AddQuestAction()
        {
        }

        public override void Start()
        {
            base.Start();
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
    }
}
