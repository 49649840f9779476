/*
 * Conditional action that finishes immediately and, if a named plant in the MagicBox is unlocked,
 * later force-starts a list of quests. Start checks conditionType against four plant conditions.
 * On success a coroutine runs on the GameController: it waits until the cutscene ActionManager
 * stops running, starts each named quest, passes all remaining stages and saves.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;
using XMLScriptableObjectTools;

public class PassQuestsWithCondition : ScActionBase
{
    /// <summary>
    /// Recognised conditionType values; CheckCondition maps each one to a single plant name.
    /// </summary>
    private const string COND_IS_WATERMELON_OPEN = "IsWartermelonOpen";
    private const string COND_IS_PUMPKIN_OPEN = "IsPumpkinOpen";
    private const string COND_IS_FRUITTREE_OPEN = "IsFruitTreeOpen";
    private const string COND_IS_MONEYTREE_OPEN = "IsMoneyTreeOpen";

    [Tooltip("Now only <IsWartermelonOpen> value work")]
    public string conditionType;
    public List<string> questsToRun;

    public override void Start()
    {
        base.Start();
        Finish();
        if (CheckCondition())
        {
            // Hosted by the GameController, since this action has already called Finish above.
            MonoSingleton<GameController>.Instance.StartCoroutine(PassQuests());
        }
    }

    /// <summary>
    /// Returns true only when conditionType matches one of the four constants and that plant
    /// element exists and is Unlocked; e.g. "IsPumpkinOpen" looks up "Pumpkin". Null, empty or
    /// unknown values give false.
    /// </summary>
    private bool CheckCondition()
    {
        if (string.IsNullOrEmpty(conditionType))
        {
            return false;
        }

        if (conditionType.Equals(COND_IS_WATERMELON_OPEN))
        {
            var plantElement = MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName("Watermelon");
            if (plantElement != null && plantElement.Unlocked)
            {
                return true;
            }
        }
        else if (conditionType.Equals(COND_IS_PUMPKIN_OPEN))
        {
            var plantElement = MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName("Pumpkin");
            if (plantElement != null && plantElement.Unlocked)
            {
                return true;
            }
        }
        else if (conditionType.Equals(COND_IS_FRUITTREE_OPEN))
        {
            var plantElement = MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName("FruitTree");
            if (plantElement != null && plantElement.Unlocked)
            {
                return true;
            }
        }
        else if (conditionType.Equals(COND_IS_MONEYTREE_OPEN))
        {
            var plantElement = MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName("MoneyTree");
            if (plantElement != null && plantElement.Unlocked)
            {
                return true;
            }
        }

        return false;
    }

    private IEnumerator PassQuests()
    {
        // Polls once per frame until the ActionManager is idle, so the quests start only after the
        // running sequence ends.
        while (MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
        {
            yield return 0;
        }
        foreach (var quest in questsToRun)
        {
            // Names with no matching quest are skipped.
            var questByName = MonoSingleton<QuestSystem>.Instance.GetQuestByName(quest);
            if (questByName != null)
            {
                questByName.Start(true, false);
            }
        }

        // Runs even when questsToRun is empty: the remaining stages are still passed and all
        // storage is saved.
        MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.PassAllStagesImmediately();
        MonoSingleton<StorageController>.Instance.SaveAll(false);
    }
}
