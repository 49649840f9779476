/*
 * Applies progress fixes listed in game settings by running cutscene action stages read from the
 * settings bundle. One-time fixes are recorded in the saved Fixes list and skipped on later calls.
 * Persistent fixes run on every call and are never recorded.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

public class ProgressFixator
{
    public void ApplyFixes()
    {
        var settings = ResourceManager.GetGameSettings();
        foreach (var fixPath in settings.GetProgressFixes())
        {
            if (IsFixApplied(fixPath))
                continue;

            var fixActions = ReadFixActionsSc(fixPath);
            if (fixActions != null)
                fixActions.ForEach(x=>ProcessActionStage(x));
            
            // Recorded even when the stage asset is missing and nothing ran, so that fix is not
            // retried.
            ApplyFixToProgress(fixPath);
        }
        foreach (var fixPath in settings.GetPersistantProgressFixes())
        {
            var fixActions = ReadFixActionsSc(fixPath);
            if (fixActions != null)
                fixActions.ForEach(x=>ProcessActionStage(x));
        }
    }

    private void ProcessActionStage(Assets.Scripts.Cutscene.ActionStage stage)
    {
        // Every condition is updated before any is read; a stage with no conditions passes
        // TrueForAll and runs its actions.
        stage.Conditions.ForEach(x=>x.Update());
        if(stage.Conditions.TrueForAll(x=>x.GetState()))
            stage.ActionQueue.ForEach(x=>x.ForceFinish());
    }
    
    private List<Assets.Scripts.Cutscene.ActionStage> ReadFixActionsSc(string path)
    {
        var actionNode = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<StageNode>("settings", path);

        if (actionNode != null)
        {
            var resultStages = new List<Assets.Scripts.Cutscene.ActionStage>();
            for (int i = 0; i < actionNode.stages.Count; i++)
            {
                var stageNode = actionNode.stages[i];
                var actionStage = new Assets.Scripts.Cutscene.ActionStage();

                actionStage.xmlName = stageNode.stageName;
                actionStage.BaseWeight = stageNode.weight;

                // Stages whose actions fail to read are dropped; the rest keep their bundle order.
                if (actionStage.ReadActions(stageNode, null, actionStage.xmlName))
                {
                    resultStages.Add(actionStage);
                }
            }

            return resultStages;
        }
        // Null when the asset is absent; callers then skip running actions.
        return null;
    }

    private bool IsFixApplied(string fixId)
    {
        return MonoSingleton<StorageController>.Instance.SavesData.Fixes.Contains(fixId);
    }

    private void ApplyFixToProgress(string fixId)
    {
        // Guards against a duplicate id in Fixes.
        if (!MonoSingleton<StorageController>.Instance.SavesData.Fixes.Contains(fixId))
        {
            MonoSingleton<StorageController>.Instance.SavesData.Fixes.Add(fixId);
        }
    }
}
