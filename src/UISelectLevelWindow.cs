/*
 * Level picker that creates LevelsCount numbered buttons once, after a LevelLoadController
 * instance exists. A click loads that level, shows the field and closes the window.
 */
using System.Collections;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISelectLevelWindow : UIBaseWindow
{
    public int LevelsCount;
    public GameObject LevelButtonTemplate;
    public Transform ChildsContainer;
    private bool _buttonsCreated;
    
    public override void OpenWindow()
    {
        // The coroutine starts before base.OpenWindow; the buttons appear once the loader exists.
        StartCoroutine(WaitToLevelLoaderInit());
        base.OpenWindow();
    }

    private IEnumerator WaitToLevelLoaderInit()
    {
        // Polls every frame until a LevelLoadController exists.
        while (!MonoSingleton<LevelLoadController>.HasInstance)
        {
            yield return 0;
        }        
        // Later openings find the flag set and add no second set of buttons.
        if (_buttonsCreated)
        {
            yield break;
        }
        _buttonsCreated = true;
        
        for (int i = 0; i < LevelsCount; i++)
        {
            GameObject go = Instantiate(LevelButtonTemplate);
            go.transform.parent = ChildsContainer;
            go.GetComponent<Button>().onClick.AddListener(GetAction(i));
            // Labels start at 0, matching the index passed to LoadLevel.
            go.GetComponentInChildren<TMP_Text>().text = i.ToString();
        }
    }
    /// <summary>
    /// Passing i through this method gives each listener its own levelNum; e.g. the third button
    /// always loads level 2.
    /// </summary>
    private UnityAction GetAction(int levelNum)
    {
        return () => { StartLevel(levelNum); };
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public void StartLevel(int levelNum)
    {
        LevelLoadController.LoadLevel(levelNum);
        MonoSingleton<FieldCamera>.Instance.ShowField();
        CloseWindow();
    }
}
