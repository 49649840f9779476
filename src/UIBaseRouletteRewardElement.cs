/*
 * Base for roulette reward slots: a subclass picks one reward from a RewardsList, and the slot
 * shows that reward's UI text or hides itself when there is none.
 */
using TMPro;
using UnityEngine;

public abstract class UIBaseRouletteRewardElement : MonoBehaviour
{
    [SerializeField]
    private TMP_Text _textElementAmount;

    [SerializeField]
    private UIAnimRewardElement _animElement;

    public UIAnimRewardElement AnimElement
    {
        get
        {
            return this._animElement;
        }
    }

    public void SetData(RewardsList rl)
    {
        BaseReward rewardFromRewardList = GetRewardFromRewardList(rl);
		// Visibility follows the pick, so a slot with no matching reward stays inactive until a
		// later SetData finds one.
		base.gameObject.SetActive(rewardFromRewardList != null);
		if (rewardFromRewardList != null)
		{
			SetData(rewardFromRewardList);
		}
    }

	public virtual void SetData(BaseReward br)
	{
		if (!(br == null) && !(_textElementAmount == null))
		{
			_textElementAmount.text = br.GetUIText();
		}
	}

    public abstract BaseReward GetRewardFromRewardList(RewardsList rl);
}
