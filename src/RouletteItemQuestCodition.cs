/*
 * Condition that passes only when the named quest exists and its status is Complete; an unknown
 * quest name fails.
 */
using System;
using Assets.Scripts.Quests;

[Serializable]
public class RouletteItemQuestCodition : RouletteItemCondition
{
	protected override bool CheckCondition()
	{
		Quest quest = MonoSingleton<QuestSystem>.Instance.GetQuestByName(_conditionValue);
		return quest != null && (quest.Status == Quest.State.Complete);
	}
}
