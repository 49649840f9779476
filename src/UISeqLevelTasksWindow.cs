/*
 * Shows the task briefing before a sequence level: a title with the position in the sequence, one
 * row per level task, and the booster shop panel. The Play button loads the current level, closes
 * the window and starts the level 0.3 seconds later; the close button clears selected boosters and
 * quits the match-3 level.
 */
using Match3Engine;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UISeqLevelTasksWindow : UIBaseWindow
{
    public TMP_Text LevelNum;
    public RectTransform LevelTasksContainer;
    public GameObject LevelTaskTemplate;

    [SerializeField] private UIBuyBoostersPanel _buyBoostersPanel;

    public override void OpenWindow()
    {
        LevelNum.text = string.Format(Language.Get("PopupTitle.LevelSeq", "Match3"), LevelLoadController.CurrSequenceNum, LevelLoadController.CurrSequenceLength);
        var map = LevelLoadController.GetCurrLevelTasks();

        foreach (Transform tr in LevelTasksContainer)
            Destroy(tr.gameObject);

        // With no task map, the container stays empty after the clearing above.
        if (map != null)
        {
            foreach (KeyValuePair<string, KeyValuePair<int, int>> pair in map)
            {
                var item = Instantiate(LevelTaskTemplate, LevelTasksContainer, false);
                var infoItem = item.GetComponent<UICollectTaskInfo>();
        
                infoItem.SetIcon(pair.Value.Key);
                // Each key is a format string, and the value pair holds an icon id and a target
                // count; the count is wrapped in spaces and inserted, so a count of 20 becomes "
                // 20 ".
                infoItem.SetData(string.Format(pair.Key, " " + pair.Value.Value + " "), pair.Value.Value);
            }
        }

        _buyBoostersPanel.UpdateBoosters();

        // The base open runs only after the rows and boosters are filled, so the window never
        // appears with stale contents.
        base.OpenWindow();
    }

    public void ButtonCloseAction()
    {
        GameController.Instance.ClearSelectedBoosters();
        GameController.Instance.QuitMatch3Level();

        CloseWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }


 
    public void ButtonPlayAction()
    {
        LevelLoadController.LoadCurrLevel();
        base.CloseWindow();
        // Invoke finds StartLevel by name, so renaming that method would silently stop the level
        // from starting.
        Invoke("StartLevel", 0.3f);
    }

    void StartLevel()
    {
        HUDController.Instance.ShowHUD();
        FieldCamera.Instance.ShowField();
        if (LevelLoadController.SequenceMode == LevelSequenceMod.DailyChallangeMode)
        {
            // The first-use tip is requested only in daily-challenge mode.
            GameController.Instance.DailyChallenges.ShowFUE("dc_enter_match3");
        }
    }
}
