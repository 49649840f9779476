/*
 * Base for roulette prize assets. Each subclass supplies its wheel sprite and the reward it
 * creates, while this class holds the serialized unlock conditions, an optional quest to start and
 * a text key.
 */
using Assets.Scripts.Quests;
using UnityEngine;

// ReSharper disable once CheckNamespace
public abstract class RouletteItem : ScriptableObject
{
	#region Fields
	[Header("Сonditions:")]
	[SerializeField]
	private RouletteItemQuestCodition _questCondition;

	[SerializeField]
	private RouletteItemBuildingCondition _buildingCondition;

	[SerializeField]
	private RouletteItemMatch3Condition _match3Condition;

	[SerializeField]
	RouletteItemBuildingProgressCondition _buildingProgressCondition;

	[Header("Quest id:")]
	[SerializeField]
	private string _questIdToStart;

	[Header("Text key:")]
	[SerializeField]
	private string _textKey;
	#endregion

	#region Public
	public abstract Sprite GetUIRouletteSprite();
	public abstract BaseReward CreateChildReward();

	public string GetTextKey()
	{
		return _textKey;
	}
	#endregion

	#region Check Conditions
	public bool CheckConditions()
	{
		// All four conditions must pass; they are checked in order and the check stops at the
		// first failure.
		return _questCondition.Check() && _buildingCondition.Check() && _match3Condition.Check() && _buildingProgressCondition.Check();
	}
	#endregion

	public virtual void DoPostAction()
	{
		// Starts the configured quest when the id is set and the quest is found; otherwise it does
		// nothing.
		if(!string.IsNullOrEmpty(_questIdToStart))
		{
			Quest quest = QuestSystem.Instance.GetQuestByName(_questIdToStart);
			if(quest != null)
			{
				quest.Start(false, true);
			}
		}
	}
}
