/*
 * Shows tournament rewards. SetData picks the background for the tournament type and creates a UI
 * item for each reward at _animPoint1. Opening freezes the gift animation on its first frame and
 * locks the buttons and Escape. Once the window reaches the Open state, the gift plays and, after
 * _flightDelay, each reward flies to its slot one _delay after the previous. Then the game UI's
 * reward animation plays and the buttons unlock. Closing kills that animation, and the Closed
 * state destroys the reward items.
 */
using DG.Tweening;
using M3Tournaments;
using UnityEngine;

public class UITournamentRewardPopup : UISimplePopupWindow
{
	public RectTransform rewardsRoot;

	[SerializeField]
	private float _margin;
	[SerializeField]
	private Vector2 _animPoint1;
	[SerializeField]
	private Vector2 _animPoint2;
	[SerializeField]
	private float _animDuration;

	[SerializeField]
	private GameObject[] _backgrounds;

	[SerializeField]
	private Animation _giftAnimation;
	[SerializeField]
	private float _maxScale;
	[SerializeField]
	private float _flightDelay;
	[SerializeField]
	private float _delay;
	[SerializeField]
	private UnityEngine.UI.Button[] _buttons;

	private UIRewardItem[] _goRewards;

	/// <summary>
	/// True from opening until the flights finish; while true, Escape does nothing.
	/// </summary>
	private bool _blockWindow;

	/// <summary>
	/// Captured on the first open and restored on later opens, because AnimateRewardFlight moves
	/// rewardsRoot to the last sibling.
	/// </summary>
	private int _rewardSiblingIndex = -1;

	public override void OpenWindow()
	{
		base.OpenWindow();
		BringToTheForeground();
		AnimationClip clip = _giftAnimation.clip;
		// Samples frame 0 so the gift shows its starting pose until Play is called on the Open
		// state.
		clip.SampleAnimation(_giftAnimation.gameObject, 0);
		_blockWindow = true;

		for (var i = 0; i < _buttons.Length; i++)
		{
			_buttons[i].interactable = false;
		}
		if (_rewardSiblingIndex < 0)
		{
			_rewardSiblingIndex = rewardsRoot.GetSiblingIndex();
		}
		else
		{
			rewardsRoot.SetSiblingIndex(_rewardSiblingIndex);
		}
		if (MonoSingleton<AnalyticsController>.HasInstance)
		{
			MonoSingleton<AnalyticsController>.Instance.TrackTournamentScreen("tour_reward");
		}
    }

	public override void CloseWindow()
	{
		base.CloseWindow();
		var uiGame = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
		uiGame.RewardAnimation.KillRewardAnimation();
	}
	public override void OnWindowStateChanged()
	{
		if(CurrentState == WindowState.Open)
		{
            _giftAnimation.Play();
            InvokeHelper.Invoke(AnimateRewardFlight, _flightDelay);
        }else if(CurrentState  == WindowState.Closed)
		{
			foreach (Transform tr in rewardsRoot)
			{
				Destroy(tr.gameObject);
			}
		}
	}

	public override void TryCloseWindowByEscapeButton()
	{
		if(_blockWindow)
		{
			return;
		}
		base.TryCloseWindowByEscapeButton();
	}

	public void SetData(M3TournamentType type, M3TournamentReward m3Reward)
	{
		UpdateBackground(type);
		if (m3Reward != null && m3Reward.rewards != null)
		{
			// Sized to the reward count. A slot whose prefab isn't found stays null, and the
			// flight callbacks check for null before touching it.
			_goRewards = new UIRewardItem[m3Reward.rewards.Length];
			for (int i = 0; i < m3Reward.rewards.Length; i++)
			{
				BaseReward reward = BaseReward.CreateRewardByRewardData(m3Reward.rewards[i]);
				GameObject rewardPrefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", reward.GetUIPrefabName());
				
				if (rewardPrefab != null)
				{
					GameObject newReward = Instantiate(rewardPrefab, rewardsRoot, false);
					var itemScript = newReward.GetComponent<UIRewardItem>();
					itemScript.SetReward(reward, true);
                    itemScript.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                    itemScript.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                    itemScript.transform.localPosition = _animPoint1;
					_goRewards[i] = itemScript;
				}
			}
		}
	}

	private void UpdateBackground(M3TournamentType type)
	{
		for (int i = 0; i < _backgrounds.Length; i++)
		{
			// Backgrounds are indexed by the tournament type's enum value; only the matching one
			// stays active.
			_backgrounds[i].SetActive(i == (int)type);
		}
	}

	private void AnimateRewardFlight()
	{
		if (_goRewards == null)
		{
			return;
		}
		InvokeHelper.Invoke(() =>
			rewardsRoot.SetAsLastSibling(),
			_animDuration + _goRewards.Length * _delay);

		for (int i = 0; i < _goRewards.Length; i++)
		{
			// Copied into a local so each callback captures this iteration's item and path.
			UIRewardItem _reward = _goRewards[i];
			// Slots are centred on 0: with a margin of 100, 3 rewards land at -100, 0 and 100, and
			// 2 rewards at -50 and 50.
			float _shiftPosition = (i - (_goRewards.Length - 1) * 0.5f) * _margin;
			Vector3[] path = new Vector3[]
			{
				_animPoint1,
				_animPoint2,
				new Vector2(_shiftPosition,0)
			};
			InvokeHelper.Invoke(() =>
			{
				if (_reward != null)
				{
					_reward.transform.DOLocalPath(path, _animDuration, PathType.CatmullRom);
					// Scales up to _maxScale over half the flight and back over the other half, so
					// the pulse lasts as long as the path.
					var t = _reward.transform.DOScale(Vector3.one * _maxScale, _animDuration * 0.5f);
					t.SetLoops(2, LoopType.Yoyo);
					t.Play();
				}
			}, _delay * i);
			var uiGame = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			// The last flight starts at _delay*(n-1) and ends at _animDuration+_delay*(n-1). These
			// callbacks fire one _delay later, and all rewards fire together.
			InvokeHelper.Invoke(() =>
			{
				if (_reward != null)
				{
					uiGame.RewardAnimation.PlayRewardAnimation(_reward.rewardReference, _reward.GetComponent<UIRewardItem>().iconRect, null, _reward.rewardReference is BoosterReward);
				}
			}, _animDuration + _goRewards.Length * _delay);
		}
		// Buttons and Escape unlock at the same moment as the reward animations.
		InvokeHelper.Invoke(() =>
		{
			_blockWindow = false;
			for (var i = 0; i < _buttons.Length; i++)
			{
				_buttons[i].interactable = true;
			}
		}, _animDuration + _goRewards.Length * _delay);
    }
}
