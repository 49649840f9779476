/*
 * Pre-level window: CreateWindow wires the play button once, OpenWindow shows the current match-3
 * level number, and play asks the scene loader to start match-3.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3StartWindow : UIBaseWindow
{
    public RectTransform TasksListContainer;
    public GameObject         TaskElevent;
    public TMPro.TMP_Text MatchLevelCountText;
    
    public Button ButtonPlay;
    
    protected override void CreateWindow()
    {
        base.CreateWindow();
        ButtonPlay.onClick.AddListener(OnButtonPlayClick);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        MatchLevelCountText.text = GameController.Instance.GetMatch3Level().ToString();
    }

    /// <summary>
    /// Builds one task entry from the prefab with fixed values; SetParent with false keeps the
    /// prefab's local layout inside the container instead of its world placement.
    /// </summary>
    private void AddTaskElement()
    {
        var taskElement = Instantiate(TaskElevent.gameObject).GetComponent<UIMatch3TaskElement>();
        taskElement.transform.SetParent(TasksListContainer, false);
        taskElement.SetTask("apple","Collect apple");
    }

    public void OnButtonPlayClick()
    {
        SceneLoader.Instance.TryStartMatch3();
    }
}
