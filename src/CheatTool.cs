/*
 * Debug IMGUI panel: Change parses the typed text and stores the number as the match-3 level in
 * StorageController progress. It then notifies active UI windows, and the label shows the result.
 */
using Assets.Scripts.Core;
using UnityEngine;


public class CheatTool : MonoBehaviour
{
    string match3Level = "";
    string status = "";

    void OnGUI()
    {
        match3Level = GUI.TextField(new Rect(0, 0, 100, 20), match3Level);

        GUI.Label(new Rect(0, 60, 500, 20), status);

        if (GUI.Button(new Rect(0, 40, 100, 20), "Change"))
        {
            int levelNumber = 0;
            // Text that is not a number leaves the level unchanged and only updates the status
            // label.
            if (!int.TryParse(match3Level, out levelNumber))
            {
                status = "NOT A NUMBER !";
                return;
            }

            StorageController.Instance.Progress.Match3Level = levelNumber;
            UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs()
            {
                eventType = UIEventType.Match3LevelUpdated
            });
            status = "OK !";
        }
    }
}
