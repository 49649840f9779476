/*
 * Runs cutscene stages from a queue, one frame at a time. Stages come from a StageNode asset in
 * the "settings" bundle, or from a closing stage built for a finished quest. Start begins the
 * stage at the head of the queue. Each Update advances the running stages, drops the first
 * finished one and starts whatever is then at the head. An ActionStage checks its conditions
 * before it starts. It then steps through its actions, starting waiting ones only while none is
 * running. Quest-owned stages pause every character AI while they run and resume them when they
 * stop.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Core;
using XMLScriptableObjectTools;

namespace Assets.Scripts.Cutscene
{
	class ActionManager : MonoSingleton<ActionManager>
	{
		public string DebugActionList;
		List<ActionStage> StageQueue;
		public bool IsRunning;
		/// <summary>
		/// ApplyFixes uses this. IsRunning is true only while that call lasts and is false
		/// afterwards, whatever it was before.
		/// </summary>
		ProgressFixator _fixator = new ProgressFixator();

		private bool _isPaused;

		protected override void Init()
		{
			base.Init();
			StageQueue = new List<ActionStage>();
	        IsRunning = false;
        }

		/// <summary>
		/// Applies all needed fixes for compensation of backward compatibility.
		/// 
		/// Should be called before action manager is started.
		/// </summary>
		public void ApplyFixes()
		{
            IsRunning = true;
            _fixator.ApplyFixes();
            IsRunning = false;
		}

		/// <summary>
		/// Appends a stage with no conditions, so its Start passes the condition check. The stage
		/// completes the quest and then zooms the camera. The zoom target is the camera zoom read
		/// now, when the stage is added, not when it runs.
		/// </summary>
		public void AddQuestFinishFinalActions(Quests.Quest parent)
		{
			var stageQueue = new ActionStage();
			stageQueue.ParentQuest = parent;
			stageQueue.xmlName = string.Format("{0}_final_finish_action", parent.Id);
			stageQueue.Name = stageQueue.xmlName;
			var completeAction = ScriptableObject.CreateInstance<QuestCompletedAction>();
			completeAction.Create(parent);
			stageQueue.ActionQueue.Add(completeAction);
			var zoom = ScriptableObject.CreateInstance<CameraZoomAction>();
			zoom.zoomValue = GameController.Instance.GetMainCamera().GetCurrentZoomValue();
			zoom.Create(parent);
			stageQueue.ActionQueue.Add(zoom);

			StageQueue.Add(stageQueue);
		}
		
		public bool ReadXMLListSc(string path, Quests.Quest parent)
		{
			// New stages go after any already queued. The asset is looked up by name in the
			// "settings" bundle.
			var stageList = AssetBundlesLoader.Instance.GetBundleAssetByName<StageNode>("settings", path);

			if (stageList != null)
			{
				for (int i = 0; i < stageList.stages.Count; i++)
				{
					var tempStage = stageList.stages[i];
					var stageQueue = new ActionStage();
					stageQueue.xmlName = tempStage.stageName;
					stageQueue.BaseWeight = tempStage.weight;
					// ReadActions returns false for inactive stages, so those are skipped and
					// never queued.
					if (stageQueue.ReadActions(tempStage, parent, stageQueue.xmlName))
					{
	                    StageQueue.Add(stageQueue);
					}
				}
				// Returns true whenever the asset exists, even if no stage was active and nothing
				// was added.
				return true;
			}
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("noAssetLoaded");
			return false;
		}
		
		/// <summary>
		/// Called after reading xml
		/// </summary>
		public bool Start()
		{
			// Only the head stage is started. If its Start fails, it is marked finished so the
			// next Update removes it and moves on. Start fails when conditions are false or when
			// it has no actions. The manager still counts as running, so false is returned only
			// for an empty queue.
			if(StageQueue.Count>0)
			{
                if (!StageQueue[0].Start())
                    StageQueue[0].IsFinished = true;
                IsRunning = true;
                return true;
			}
			return false;
		}
		
		public bool Stop(bool withoutSave = false)
		{
            // Queued stages are dropped without being stopped or force-finished.
            StageQueue.Clear();
            IsRunning = false;
            // Progress is saved unless withoutSave is set or no StorageController exists.
            if (!withoutSave && StorageController.HasInstance)
            {
                StorageController.Instance.SaveAll();
            }
            return true;
		}
		
		public void NextStage()
		{
			if(StageQueue.Count>0)
			{
				// The head stage is force-finished before removal, so its unfinished actions are
				// completed or force-finished.
				StageQueue[0].ForceFinish();
			    StageQueue.RemoveAt(0);
			}
		    // With the queue empty this calls Stop, which saves progress; otherwise the new head
		    // is started.
		    if (StageQueue.Count == 0)
		    {
		        Stop();
		    }
		    else
		    {
		        Start();
		    }
        }

		/// <summary>
		/// Each stage is force-finished in queue order. IsRunning is left unchanged, so the next
		/// Update sees an empty queue and calls Stop.
		/// </summary>
		public void PassAllStagesImmediately()
		{
			if(StageQueue.Count>0){
				for(int i=0; i<StageQueue.Count;i++){
					StageQueue[i].ForceFinish();
				}
			}
			StageQueue.Clear();
		}

		public void Pause(bool value)
		{
			_isPaused = value;
		}
		/// <summary>
		/// Does nothing unless started and not paused.
		/// </summary>
		public void Update()
		{
			if(!IsRunning) return;
			if (_isPaused) return;
			if(StageQueue.Count == 0) {
				Stop();
				return;
			}
			// True once a finished stage has been removed, which calls for starting the new head.
			bool IsRunningAction=false;
			// Each running stage is updated in queue order. At most one finished stage is removed
			// per frame, because the loop breaks after a removal. Example: with [A running, B],
			// when A finishes here it is removed and B is started in the same frame.
			for(int i=0; i<StageQueue.Count;i++)
			{
				if(StageQueue[i].IsRunning){
					StageQueue[i].Update();
				}
                if (StageQueue[i].IsFinished)
                {
                    StageQueue.RemoveAt(i);
                    IsRunningAction = true;
                    break;
                }
			}
			if(IsRunningAction)
			{
				// Start is called on whatever stage is now first, even if it is already running,
				// so its conditions are checked again.
				Start();
			}
		}
		
    }
	
    /// <summary>
    /// Main structural unit. 
    /// </summary>
    public class ActionStage
    {
		/// <summary>
		/// Owner is never assigned in this code, so stages keep the default, Quest. That makes
		/// Start and Stop pause and resume character AI.
		/// </summary>
		public enum StageType
		{
			Quest,
			Character
		}


        public List<ScActionBase> ActionQueue;
        public List<ScConditionBase> Conditions;
        public Quests.Quest ParentQuest;
        public bool IsRunning;
        public bool IsFinished;
		public ActionStage.StageType Owner;
        public string Name;
		public string xmlName;
		/// <summary>
		/// BaseWeight is only read by UpdateConditions, which clamps it to at most 10. Weight is
		/// set there as well.
		/// </summary>
		public int BaseWeight;   // from xml
		public int Weight;       // applied actions
		public BuildingActionData BActionData;

        public ActionStage()
        {
            ActionQueue = new List<ScActionBase>();
            Conditions = new List<ScConditionBase>();
            IsRunning = false;
            IsFinished = false;
		}
        public ActionStage Duplicate(){
			// Resets this stage's own actions to Waiting before copying. The copy shares the same
			// action instances through a new list. Conditions, weights, xmlName and BActionData
			// are not carried over, so the copy starts with no conditions.
			Reset ();	
			var nStage = new ActionStage();
			nStage.ActionQueue = new List<ScActionBase>(ActionQueue);
			nStage.ParentQuest = ParentQuest;
			nStage.IsRunning = IsRunning;
			nStage.IsFinished = IsFinished;
			nStage.Name = Name;
			nStage.Owner = Owner;
			return nStage;
        }
		public void Reset(){
			foreach(var action in ActionQueue) action.CurrentState=ScActionBase.State.Waiting;
		}
		/// <summary>
		/// Executed if xml read succesfull
		/// </summary>
		public bool ReadActions(ActionNode stage, Quests.Quest parent, string name)
        {
            // Name and parent are set even when the stage is inactive and no actions are read.
            Name = name;
            ParentQuest = parent;
			if (stage.isActive)
			{
				for(int ii=0; ii<stage.actions.Count; ii++)
				{
					// Each entry becomes an action via GetAction(parent) set to Waiting, or a
					// condition via GetActionCondition. Entries of any other type are ignored.
					if(stage.actions[ii] is ScActionBase)
                    {
                        var newAction = (stage.actions[ii] as ScActionBase).GetAction(parent);
						newAction.CurrentState=ScActionBase.State.Waiting;
						ActionQueue.Add(newAction);
					}
					else if (stage.actions [ii] is ScConditionBase) {
						var newCondition = (stage.actions [ii] as ScConditionBase).GetActionCondition ();
						Conditions.Add (newCondition);
					}
				}
			}

			return stage.isActive;
		}
		
		public bool Start()
		{
		    // Each condition is updated before its state is read. TrueForAll stops at the first
		    // false one, so later conditions are not updated. An empty list passes. On failure,
		    // Stop clears the actions and marks the stage finished.
		    if (!Conditions.TrueForAll(x => { x.Update(); return x.GetState(); }))
		    {
		        Stop();
		        return false;
		    }
		    // A stage with no actions returns false without being marked finished;
		    // ActionManager.Start marks it.
		    if (ActionQueue.Count > 0)
		    {
		        IsRunning = true;
                IsFinished = false;
                // For quest stages, every non-null character AI is paused while the stage runs.
                if (Owner == StageType.Quest)
                {
                    foreach (var character in GameController.Instance.Characters.GetAllCharacters())
                    {
                        if(character.Value != null && character.Value.CharacterAI != null)
                            character.Value.CharacterAI.Pause(true);
                    }
                }
                return true;
		    }
			return false;
		}
		
		public bool Stop()
        {
            if (ActionQueue.Count > 0)
            {
                for (int i = 0; i < ActionQueue.Count; ++i)
                {
                    // Actions that are running, or running detached, are finished. Waiting ones
                    // are dropped as the list is cleared.
                    if (ActionQueue[i].IsRunning() || ActionQueue[i].IsRunningDetach())
                    {
                        ActionQueue[i].Finish();
                    }
                }
            }
            ActionQueue.Clear();
            IsRunning = false;
            IsFinished = true;
            // Character AI is resumed even when Start failed before pausing it.
            if (Owner == StageType.Quest)
            {
                foreach (var character in GameController.Instance.Characters.GetAllCharacters())
                {
                    if (character.Value != null && character.Value.CharacterAI != null)
                        character.Value.CharacterAI.Pause(false);
                }
            }
            return true;
        }

		/// <summary>
		/// Running actions are finished and all others force-finished, then the list is cleared.
		/// IsRunning, IsFinished and the AI pause are left as they are.
		/// </summary>
		public void ForceFinish()
		{
			if(ActionQueue.Count>0)
			{
				for(int i=0; i<ActionQueue.Count;i++)
				{
                    if (ActionQueue[i].IsRunning())
                    {
                        ActionQueue[i].Finish();
                    }
                    else
                    {
                        ActionQueue[i].ForceFinish();
                    }
                }
            }
            ActionQueue.Clear();
		}

		public bool UpdateConditions(){
			// A weight below 1 returns false and leaves Weight unchanged.
			if (BaseWeight < 1)
				return false;
			// Clamping changes BaseWeight itself. Example: BaseWeight 15 becomes 10, and Weight is
			// 10 if every condition passes.
			if (BaseWeight > 10)
				BaseWeight = 10;
			Weight = BaseWeight;
			foreach (var con in Conditions) {
				con.Update ();
				// The first failing condition sets Weight to 0 and ends the check, so later
				// conditions are not updated.
				if (!con.GetState ()) {
					Weight = 0;
					return false;
				}
			}
			return true;
		}
		
		public void Update()
		{
			if( !IsRunning ) {
				return;
			}

		    // Set when an action is still running after its update, which blocks starting any
		    // waiting action this frame.
		    var lockRunning = false;

            // A running stage whose actions are all gone stops itself, which marks it finished for
            // the manager.
            if (ActionQueue.Count == 0)
            {
                Stop();
                return;
            }
				
			// First pass updates every action whose isRunning() is true.
			for(int i=0; i<ActionQueue.Count;i++){
				if( ActionQueue[i].isRunning() ){
					ActionQueue[i].Update();
                    if (ActionQueue[i].IsRunning())
                        lockRunning = true;
                }
            }
			// Second pass takes the list in order. It removes at most one completed action per
			// frame, resetting it to Waiting first, then returns.
			for (int i = 0; i < ActionQueue.Count; i++)
			{
                if (ActionQueue[i].IsCompleted())
				{
					ActionQueue[i].CurrentState = ScActionBase.State.Waiting;
                    ActionQueue.RemoveAt(i);
				    return;
                }
                else if (ActionQueue[i].IsWaiting())
                {
                    // A waiting action starts only when nothing is running. After it starts the
                    // pass ends, unless DoNotWaitForFinish is set; then the next waiting action
                    // can start in the same frame. Example: with A (DoNotWaitForFinish), B and C
                    // all waiting, A and B start this frame and C waits.
                    if (!lockRunning)
                    {
                        ActionQueue[i].Start();
                        if (!ActionQueue[i].DoNotWaitForFinish)
                        {
                            return;
                        }
                    }
                }
			}
		}
    }
}
