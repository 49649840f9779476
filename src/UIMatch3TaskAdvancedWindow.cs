/*
 * Shows the pre-level task window for match-3 levels, taking its title, task rows, button text and
 * actions from a swappable behaviour object. OpenWindow installs the default behaviour, which is
 * keyed by the GameController's current level. OpenWindowSequence installs the sequence behaviour,
 * which is keyed by the current position in a level sequence. Opening clears selected boosters,
 * fills the title, rebuilds task rows, refreshes boosters, opens the base window and then calls
 * the behaviour's open hook. CloseWindow runs the behaviour's close hook first, while StartLevel
 * and CloseKostylWindow close without it, so selected boosters survive into the level.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Behaviour the window delegates to; the open and close hooks do nothing unless overridden.
/// </summary>
public abstract class BaseTaskWindowBehaviour
{
    public abstract string GetTitleText();
    /// <summary>
    /// Each key is a format string with a {0} slot for the count, and each value pairs an icon id
    /// with a target count, as used when rows are built.
    /// </summary>
    public abstract Dictionary<string, KeyValuePair<int, int>> GetCurrLevelTasks();
    public abstract string GetStartButtonText();
    public abstract void OnPlayButtonClick(UIMatch3TaskAdvancedWindow w);

    public virtual void OnWindowOpen(UIMatch3TaskAdvancedWindow w)
    {
    }

    public virtual void OnWindowClose()
    {
    }
}

public class DefaultTaskWindowBehaviour : BaseTaskWindowBehaviour
{
    /// <summary>
    /// The title is the localized format filled with the current match-3 level number.
    /// </summary>
    public override string GetTitleText()
    {
        int levelNum = MonoSingleton<GameController>.Instance.GetMatch3Level();
        return string.Format(Language.Get("TasksForLevelWindow.TitleFmt", "Common"), levelNum);
    }

    public override Dictionary<string, KeyValuePair<int, int>> GetCurrLevelTasks()
    {
        int levelNum = MonoSingleton<GameController>.Instance.GetMatch3Level();
        return Match3Engine.LevelLoadController.GetLevelTasks(levelNum);
    }

    /// <summary>
    /// The FUE check runs first. The complexity star shows only for a complexity above 0, so a
    /// complexity of 0 hides it.
    /// </summary>
    public override void OnWindowOpen(UIMatch3TaskAdvancedWindow w)
    {
        CheckForFUE(w);
        int levelNum             = MonoSingleton<GameController>.Instance.GetMatch3Level();
        int levelComplexityValue = Match3Engine.LevelLoadController.GetLevelСomplexity(levelNum);
        var showComplexityStart = 0 < levelComplexityValue;
        w.SetСomplexityElementVisible(showComplexityStart);
    }

    /// <summary>
    /// Clears selected boosters and shows the HUD of the game window, but only if that window is
    /// registered.
    /// </summary>
    public override void OnWindowClose()
    {
        
        if (MonoSingleton<GameController>.HasInstance)
            MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
        
        if ((UIMainController.Instance.HasWindow(UIConstants.WINDOW_GAME_UI)))
        {
            UIGameWindow uiGameWindow = UIMainController.Instance.GetWindow<UIGameWindow>(UIConstants.WINDOW_GAME_UI);
            
            if (uiGameWindow != null)
                uiGameWindow.ShowHUD();
        }
    }

    public override string GetStartButtonText()
    {
        return Language.Get("TasksForLevelWindow.Play", "Common");
    }

    /// <summary>
    /// Acts only when no match-3 session exists. Without a SceneLoader it loads Match3Scene
    /// directly, and otherwise it asks the loader to start.
    /// </summary>
    public override void OnPlayButtonClick(UIMatch3TaskAdvancedWindow w)
    {
        if (Match3Engine.SessionAssistant.main == null)
        {
            if (MonoSingleton<SceneLoader>.Instance == null)
            {
                SceneManager.LoadScene("Match3Scene");
                return;
            }
            else
                MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
        }
    }

    /// <summary>
    /// A scheduled booster FUE is cleared before it is shown, so it is not shown again on the next
    /// open. The booster elements are refreshed afterwards.
    /// </summary>
    private void CheckForFUE(UIMatch3TaskAdvancedWindow w)
    {
        if (MonoSingleton<GameController>.Instance.FUE.IsBoosterFUEScheduled(out string booster))
        {
            MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE(booster);
            UIGameFUEWindow fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            fueWindow.OpenWindow();
            fueWindow.LoadFUE(booster, null);
            w.UpdateBoosters();
        }
    }
}

public class SequenceTaskWindowBehaviour : BaseTaskWindowBehaviour
{
    /// <summary>
    /// The title is filled with the current sequence position and the sequence length.
    /// </summary>
    public override string GetTitleText()
    {
        return string.Format(Language.Get("PopupTitle.LevelSeq", "Match3"),
                             Match3Engine.LevelLoadController.CurrSequenceNum,
                             Match3Engine.LevelLoadController.CurrSequenceLength);
    }

    public override Dictionary<string, KeyValuePair<int, int>> GetCurrLevelTasks()
    {
        return Match3Engine.LevelLoadController.GetCurrLevelTasks();
    }

    /// <summary>
    /// When the sequence mode is active and a daily challenge is being played, the challenge's
    /// unlock count is decremented. The level is then quit after the boosters are cleared.
    /// </summary>
    public override void OnWindowClose()
    {
        // Мы в окне выбора уровня (они же задания для уровня)
        if (Match3Engine.LevelLoadController.IsSequenceModeSequence() &&
            MonoSingleton<GameController>.Instance.DailyChallenges != null &&
            MonoSingleton<GameController>.Instance.DailyChallenges.GetCurrentPlayingChallenge() != null)
        {
            MonoSingleton<GameController>.Instance.DailyChallenges.GetCurrentPlayingChallenge().SubstractCurrentUnlockCount();
        }
        
        MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
        MonoSingleton<GameController>.Instance.QuitMatch3Level();
    }

    public override string GetStartButtonText()
    {
        return Language.Get("TasksForLevelWindow.Play", "Common");
    }

    /// <summary>
    /// Needs at least one heart. The level is loaded, and StartLevelDelayed is invoked by name
    /// after 0.3 seconds, so that method's name must stay unchanged. With no hearts, the more-lives
    /// popup reopens this window in sequence mode when it closes. This window is closed without the
    /// close hook, so the level is not quit.
    /// </summary>
    public override void OnPlayButtonClick(UIMatch3TaskAdvancedWindow w)
    {
        if (MonoSingleton<GameController>.Instance.GetHearts() >= 1)
        {
            Match3Engine.LevelLoadController.LoadCurrLevel();

            w.Invoke("StartLevelDelayed", 0.3f);
        }
        else
        {
            UIMoreLivesPopUp popUpWin = UIMainController.Instance.GetWindow<UIMoreLivesPopUp>(UIConstants.POPUP_MORE_LIVES);
            popUpWin.OpenPopup(c => { w.OpenWindowSequence(); });

            w.CloseKostylWindow();
        }
    }
}

public class UIMatch3TaskAdvancedWindow : UIBaseWindow
{
    /// <summary>
    /// Replaced on every open and null until the first one; StartLevel and CloseWindow use it.
    /// </summary>
    private BaseTaskWindowBehaviour _currentBehaviour;

    [SerializeField]
    private TMP_Text _titleTextElement;

    [SerializeField]
    private RectTransform _levelTasksContainer;

    [SerializeField]
    private GameObject _levelTaskTemplate;

    [SerializeField]
    private UIBuyBoostersPanel _buyBoostersPanel;

    [SerializeField]
    private TMP_Text _startButtonTextElement;

    [SerializeField]
    private GameObject _complexityStarElement;

    [SerializeField]
    private GameObject _infinityIcon;
    
    /// <summary>
    /// After opening, tries the "dc_levelStar" FUE conditions.
    /// </summary>
    public override void OpenWindow()
    {
        OpenWindowWithBehaviour(new DefaultTaskWindowBehaviour());
        UpdateFUE();
    }

    public override void CloseWindow()
    {
        if (_currentBehaviour != null)
            _currentBehaviour.OnWindowClose();

        base.CloseWindow();
    }

    /// <summary>
    /// Closes without the behaviour's close hook, keeping selected boosters and the loaded level.
    /// </summary>
    public void CloseKostylWindow()
    {
        base.CloseWindow();
    }

    public void OpenWindowSequence()
    {
        OpenWindowWithBehaviour(new SequenceTaskWindowBehaviour());
    }

    public void OnBoosterButtonClick(BoosterType type, bool buy = false)
    {
        _buyBoostersPanel.OnBoosterButtonClick(type, buy);
    }

    /// <summary>
    /// Runs the play action, then closes without the close hook so the chosen boosters stay
    /// selected.
    /// </summary>
    public void StartLevel()
    {
        _currentBehaviour.OnPlayButtonClick(this);
        base.CloseWindow();
    }

    public UIBoosterElement GetBoosterElement(BoosterType type)
    {
        return _buyBoostersPanel.GetBoosterElementByType(type);
    }

    public void UpdateBoosters()
    {
        _buyBoostersPanel.UpdateBoosters();
    }

    public void SetСomplexityElementVisible(bool visible)
    {
        _complexityStarElement.SetActive(visible);
    }

    private void UpdateFUE()
    {
        MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_levelStar", false);
    }

    private void OpenWindowWithBehaviour(BaseTaskWindowBehaviour behaviour)
    {
        if (MonoSingleton<GameController>.HasInstance)
            MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
        
        _currentBehaviour = behaviour;
        // Infinity mode shows the infinity icon in place of a title text.
        if (Match3Engine.LevelLoadController.SequenceMode == Match3Engine.LevelSequenceMod.InfinityMode)
        {
            _titleTextElement.text = string.Empty;
            _infinityIcon.SetActive(true);
        }
        else
        {
            _titleTextElement.text = _currentBehaviour.GetTitleText();
            _infinityIcon.SetActive(false);
        }

        Dictionary<string, KeyValuePair<int, int>> tasksDict = _currentBehaviour.GetCurrLevelTasks();

        // Removes the rows from the previous open; Unity destroys them at the end of the frame.
        foreach (Transform t in _levelTasksContainer)
        {
            Destroy(t.gameObject);
        }

        // A null task dictionary leaves the container empty.
        if (tasksDict != null)
        {
            foreach (KeyValuePair<string, KeyValuePair<int, int>> planet in tasksDict)
            {
                GameObject obj     = Instantiate(_levelTaskTemplate, _levelTasksContainer, false);
                UICollectTaskInfo elem = obj.GetComponent<UICollectTaskInfo>();
                elem.SetIcon(planet.Value.Key);
                // The count is padded with spaces and put in the key's {0} slot. For example, a
                // key of "{0} items" with a value of (5, 20) gives " 20  items" with icon 5.
                elem.SetData(string.Format(planet.Key, " " + planet.Value.Value + " "), planet.Value.Value);
            }
        }

        _buyBoostersPanel.UpdateBoosters();
        _startButtonTextElement.text = behaviour.GetStartButtonText();
        base.OpenWindow();
        _currentBehaviour.OnWindowOpen(this);
    }

    /// <summary>
    /// Called by name through Invoke from the sequence behaviour. It shows the HUD and the field,
    /// and in daily-challenge mode it also shows the "dc_enter_match3" FUE.
    /// </summary>
    private void StartLevelDelayed()
    {
        MonoSingleton<HUDController>.Instance.ShowHUD();
        MonoSingleton<Match3Engine.FieldCamera>.Instance.ShowField();
        if (Match3Engine.LevelLoadController.SequenceMode == Match3Engine.LevelSequenceMod.DailyChallangeMode)
            MonoSingleton<GameController>.Instance.DailyChallenges.ShowFUE("dc_enter_match3", null);
    }
}
