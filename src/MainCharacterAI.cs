/*
 * Runs a character's idle behaviour as a weighted random sequence of action stages. Stage
 * templates come from StageNode assets in the "settings" bundle and go into AvailableActions,
 * keyed by stage name. Update picks one by weight, queues a duplicate, starts it, updates it every
 * frame and removes it when finished. Routines such as start-game or after-match-3 are one-shot:
 * with _ClearAfterRun set, the default idle file is reloaded when a stage finishes or no stage's
 * conditions hold. Pause, Enable and the Load methods all stop running stages and empty the queue
 * before changing state.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Passers;
using UnityEngine;

/// <summary>
/// AI for main characters
/// </summary>
public class MainCharacterAI : MonoBehaviour
{
    /// <summary>
    /// Holds templates only; AddRandomActionToQueue queues Duplicate copies of them.
    /// </summary>
    public Dictionary<string, ActionStage> AvailableActions = new Dictionary<string, ActionStage>();
    public List<ActionStage> ActionQueue = new List<ActionStage>();
    public bool MainCharacter = false;
    public bool includeChapter = true;
    public bool IsEnabled = true;

    public bool FastGoFromCamera;
    public string characterName = "";
    /// <summary>
    /// While this is set, Update runs this stage instead of the queue head and
    /// RunRandomSpecialAction does nothing. It is cleared when a finished stage is handled.
    /// </summary>
    private ActionStage currentSpecialStage;

    public bool isOutsideCharacter;

    #region Control Parameters 
    //control parameters
    [Header("Control Parameters")]
    public bool AiIsRunning = false;

    public bool IsPaused = false;

    private const string CONFIG_PATH = "CharacterActions";
    private const string ACTIONS_DEFAULT = "DefaultIdle";
    private const string ACTIONS_START_GAME = "AliceOnStartGame";
    private const string ACTIONS_AFTER_MATCH3 = "AliceOnReturnFromMatch3";
    private const string ACTIONS_SPECIAL = "SpecialActions";

    private ActionStage _previousStage;

    #endregion

    /// <summary>
    /// Get current actionStage running
    /// </summary>
    /// <returns></returns>
    public ActionStage GetCurrentAction()
    {
        if (ActionQueue.Count == 0)
            return null;
        return ActionQueue[0];
    }

    /// <summary>
    /// First frame action
    /// </summary>
    public void Start()
    {
        if (!IsEnabled)
        {
            return;
        }
        if (MainCharacter)
        {
            switch (MonoSingleton<SceneLoader>.Instance.LastSceneName)
            {
                case "Match3Scene":
                    LoadAfterMatch3Actions();
                    break;
            }
        }
    }

	public void RestoreFromCache ()
	{
		if (MonoSingleton<GameController>.Instance && MonoSingleton<GameController>.Instance.Actions != null)	
			MonoSingleton<GameController>.Instance.Actions.ReplayActions(characterName);
	}

	public bool LoadDefaultActions()
	{
		ClearActions();

		string chapter = MonoSingleton<Assets.Scripts.Quests.QuestSystem>.Instance.CurrentChaperId;

		// Example: characterName "Guard" in chapter "ch2" loads "GuardDefaultIdle_ch2". With
		// includeChapter off it loads "GuardDefaultIdle".
		string defaultActionsFile = characterName + ACTIONS_DEFAULT;

		defaultActionsFile += !includeChapter ? string.Empty :  "_" + chapter;

		// A passer that can take a random action overrides the file with the name at its
		// spamPointIndex in logicCollection.
		if (passerData != null && passerData.CanGetRandomAction())
		{
			var idleActionData = passerData.logicCollection.Collection[passerData.spamPointIndex];
			defaultActionsFile = idleActionData.name;
		}

		// A missing file makes the result false, but cached files are still replayed and the AI is
		// still started.
		bool result = AddActionStage(defaultActionsFile);

		RestoreFromCache();
		_ClearAfterRun = false;
		StartIdle();

		return result;
	}

    public void LoadStartGameActions()
    {
        ClearActions();
        _tryLoadCount = 0;

		if (!AddActionStage(ACTIONS_START_GAME))
        {
            LoadDefaultActions();
            return;
        }

        _ClearAfterRun = true;

        StartIdle();
    }

    public void LoadAfterMatch3Actions()
    {
        ClearActions();
        _tryLoadCount = 0;

        // The result is ignored. If the file is missing, the pool stays empty and the first pick
        // in AddRandomActionToQueue loads the defaults.
        AddActionStage(ACTIONS_AFTER_MATCH3);

        _ClearAfterRun = true;
        StartIdle();
    }

    /// <summary>
    /// Does not start the AI; RunRandomSpecialAction sets AiIsRunning itself. A null or empty name
    /// loads characterName + "SpecialActions".
    /// </summary>
    public void LoadSpecialActions(string actionName)
    {
        ClearActions();
        _tryLoadCount = 0;
        ActionQueue.Clear();

        string actionsPathName = !string.IsNullOrEmpty(actionName) ? actionName : characterName + ACTIONS_SPECIAL ;

        AddActionStage(actionsPathName);

        _ClearAfterRun = true;
    }

    /// <summary>
    /// Marks a one-shot routine. When set, a finished stage or a check with no passing conditions
    /// loads the defaults, and the load clears this flag.
    /// </summary>
    private bool _ClearAfterRun = false;
    public PassersData passerData
    {
        get { return this._passerData; }
        set { this._passerData = value; }
    }

    private PassersData _passerData;
    /// <summary>
    /// Runs only while the AI is running and no special stage is in progress. The first picked
    /// special stage becomes currentSpecialStage and is inserted at the head of the queue.
    /// </summary>
    public void RunRandomSpecialAction(string actionName = null)
    {
        if (AiIsRunning && currentSpecialStage == null)
        {
            List<ActionStage> oldActionQueue = new List<ActionStage>(ActionQueue);
            Dictionary<string, ActionStage> oldAvailableActions = new Dictionary<string, ActionStage>(AvailableActions);

            LoadSpecialActions(actionName);
            AddRandomActionToQueue();
            if (ActionQueue.Count > 0)
            {
                currentSpecialStage = ActionQueue[0];
                oldActionQueue.Insert(0, currentSpecialStage);
            }

            AvailableActions = oldAvailableActions;
            ActionQueue = oldActionQueue;
            // LoadSpecialActions ends in Finish, which turns the AI off, so it is switched back on
            // here.
            AiIsRunning = true;
        }
    }

    private void ClearActions()
    {
        AvailableActions.Clear();
        Finish();
    }

    public void StartIdle()
    {
        AiIsRunning = true;
    }

    public void BreakStage()
    {
        if (ActionQueue.Count > 0)
        {
            var stage = ActionQueue[0];
            if (AiIsRunning && stage.IsRunning)
            {
                stage.Stop();
            }
        }
    }

    public void Finish()
    {
        if (ActionQueue.Count > 0)
        {
            for (int i = 0; i < ActionQueue.Count; ++i)
            {
                if (ActionQueue[i].IsRunning)
                {
                    ActionQueue[i].Stop();
                }
            }
            ActionQueue.Clear();
        }
        AiIsRunning = false;
    }

    /// <summary>
    /// Accumulates frame time so that stage conditions are checked about once a second instead of
    /// every frame.
    /// </summary>
    private float _conditionTimer = 0;
    /// <summary>
    /// Main thread for AI controller. Here only agent pause and actionStage activity surveillance happens;
    /// </summary>
    public void Update()
    {
        if (!IsEnabled)
        {
            return;
        }

        currentActionName = ActionQueue.Count == 0 ? string.Empty : ActionQueue[0].Name;

        _conditionTimer += Time.deltaTime;
        if (_conditionTimer > 1)
        {
            bool oneView = false;
            foreach (var item in AvailableActions)
            {
                if (item.Value.UpdateConditions())
                    oneView = true;
            }
            // In a one-shot routine where no stage reports passing conditions, the defaults are
            // loaded. A failed load bumps _tryLoadCount, which stops further attempts from here
            // until a Load method resets it.
            if (_ClearAfterRun && !oneView && _tryLoadCount == 0)
            {
                if (!LoadDefaultActions())
                    ++_tryLoadCount;
            }
            _conditionTimer = 0;
        }

        if (AiIsRunning && !IsPaused)
        {
            ActionStage actionStage = GetCurrentAction();
            if (currentSpecialStage != null)
            {
                actionStage = currentSpecialStage;
            }

            if (actionStage == null)
            {
                GetNextAction();
            }
            else if (actionStage.IsRunning)
            {
                actionStage.Update();
            }
            else
            {
                // A finished stage is dropped from the head. In a one-shot routine, this is where
                // the defaults take over.
                if (actionStage.IsFinished)
                {
                    currentSpecialStage = null;
                    if (ActionQueue.Count > 0)
                    {
                        ActionQueue.RemoveAt(0);
                        if (_ClearAfterRun && _tryLoadCount == 0)
                        {
                            if (!LoadDefaultActions())
                                ++_tryLoadCount;
                        }
                    }
                }

                else if (!actionStage.IsRunning)
                    actionStage.Start();
            }
        }
    }

    public string currentActionName;

    public void Pause(bool status)
    {
        if (isOutsideCharacter)
        {
            return;
        }

        IsPaused = status;

        // Pausing force-finishes every queued stage and empties both the queue and the pool.
        // Resuming therefore starts from an empty pool, and the next pick reloads the default
        // file.
        if (status && ActionQueue.Count > 0)
        {
            for (int i = 0; i < ActionQueue.Count; ++i)
            {
                ActionQueue[i].ForceFinish();
            }

            ClearActions();
            ActionQueue.Clear();
        }

        AiIsRunning = !status;
    }

    public void Enable(bool status)
    {
        IsEnabled = status;
        IsPaused = !status;

        // Unlike Pause, disabling stops running stages but keeps AvailableActions, so re-enabling
        // picks from the same pool.
        if (!status && ActionQueue.Count > 0)
        {
            for (int i = 0; i < ActionQueue.Count; ++i)
            {
                if (ActionQueue[i].IsRunning)
                {
                    ActionQueue[i].Stop();
                }
            }
            ActionQueue.Clear();
        }

        AiIsRunning = status;
    }

    /// <summary>
    /// Counts failed default loads. AddRandomActionToQueue still tries while this is 0, 1 or 2, so
    /// it gives up after three failures until a Load method resets it.
    /// </summary>
    private int _tryLoadCount = 0;
    /// <summary>
    /// Reused buffer for the weighted pick, cleared on each call.
    /// </summary>
    private List<string> _keys = new List<string>();
    private void GetNextAction()
    {
        if (ActionQueue.Count == 0)
        {
            AddRandomActionToQueue();
        }

        if (ActionQueue.Count > 0 && !GetCurrentAction().IsRunning)
            ActionQueue[0].Start();
    }

    private void AddRandomActionToQueue()
    {
        if (AvailableActions.Count == 0 && _tryLoadCount <= 2)
        {
            if (!LoadDefaultActions())
            {
                ++_tryLoadCount;
                return;
            }
        }

        _keys.Clear();
        // Each stage key is added once per unit of Weight, and weights below 1 are left out. For
        // example, weights A 3 and B 1 give [A, A, A, B], so Random.Range(0, 4) picks A three
        // times in four.
        foreach (var item in AvailableActions)
        {
            item.Value.UpdateConditions();
            if (item.Value.Weight < 1)
                continue;
            for (int i = 0; i < item.Value.Weight; ++i)
                _keys.Add(item.Key);
        }

        // If the pool is empty or no weight reaches 1, nothing is queued and the next frame tries
        // again through GetNextAction.
        if (_keys.Count == 0)
            return;

        int keyIndex = Random.Range(0, _keys.Count);

        ActionQueue.Add(AvailableActions[_keys[keyIndex]].Duplicate());
    }

    public void RemoveActionsStage(string name)
    {
        if (AvailableActions.ContainsKey(name))
            AvailableActions.Remove(name);
    }

    /// <summary>
    /// Returns false only when the asset is missing; a file whose stages all fail to read still
    /// returns true. Stage names already in the pool keep their first template. With cache set, the
    /// path is registered so that RestoreFromCache replays it after the next default load.
    /// </summary>
    public bool AddActionStage(string path, bool cache = false)
    {
        List<ActionStage> newStages = ReadActionStagesSc(path);

        if (newStages == null)
        {
            return false;
        }

        foreach (var item in newStages)
        {
            string key = item.Name;
            if (!AvailableActions.ContainsKey(key))
                AvailableActions.Add(key, item);
        }

        if (cache)
        {
            MonoSingleton<GameController>.Instance.Actions.AddActionsToPool(characterName, path);
        }

        return true;
    }

    private List<ActionStage> ReadActionStagesSc(string path, BuildingActionData buActData = null)
    {
        StageNode stages = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<StageNode>("settings",path,true);

        if (stages != null)
        {
            List<ActionStage> newStages = new List<ActionStage>();
            for (int i = 0; i < stages.stages.Count; i++)
            {
                ActionNode buildingActionNode = stages.stages[i];
                ActionStage newStage = new ActionStage();
                newStage.xmlName = buildingActionNode.stageName;
                newStage.BaseWeight = buildingActionNode.weight;
                if (buActData != null)
                    newStage.BActionData = buActData;
                // Each node becomes an ActionStage with the node's name and weight, and nodes
                // whose actions fail to read are left out.
                if (newStage.ReadActions(buildingActionNode, null, newStage.xmlName))
                {
                    newStage.Owner = ActionStage.StageType.Character;
                    newStages.Add(newStage);
                }
            }

            return newStages;
        }
        else
        {
            return null;
        }
    }
}
