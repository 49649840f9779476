/*
 * Fills the in-level task panel with one row per task, and hides the panel through the HUD
 * controller when it is tapped.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITaskPanelWindow : UIBaseWindow
{
    public Transform LevelTasks;
    public GameObject TaskInfoTemplate;

    public void SetData(Dictionary<string, KeyValuePair<int, int>> desc)
    {
        // A null map leaves the existing rows untouched; otherwise the old rows are removed before
        // the new ones are built.
        if (desc != null)
        {
            foreach (Transform tr in LevelTasks)
                Destroy(tr.gameObject);

            foreach (KeyValuePair<string, KeyValuePair<int, int>> pair in desc)
            {
                var item = Instantiate(TaskInfoTemplate, LevelTasks, false);
                var infoItem = item.GetComponent<UICollectTaskInfo>();

                infoItem.SetIcon(pair.Value.Key);
                // The key is a format string that gets the target count wrapped in spaces, and the
                // same count is also passed to the row.
                infoItem.SetData(string.Format(pair.Key, " " + pair.Value.Value + " "), pair.Value.Value);
            }
        }
    }

    public void OnTapAction()
    {
        HUDController.Instance.HideTaskPanel();
    }
}
