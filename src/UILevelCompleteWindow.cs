/*
 * Shows the level-complete screen and plays its reward animation. SetData fills the title, bonus
 * counts and coin reward, and rolls the HUD coin counter back by the reward. OpenWindow hides the
 * HUD, plays the win audio and resets the fades. When the window reaches the Open state, four
 * canvas groups fade in one after another; then the tournament panel appears and coins and a key
 * fly to the HUD. ButtonContinueAction, also reached by the escape button, cuts the animation
 * short, writes the final totals to the HUD, then shows a booster-unlock popup or leaves the
 * level.
 */
using DG.Tweening;
using Match3Engine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILevelCompleteWindow : UIBaseWindow
{
	public TMP_Text LevelNum;
	public TMP_Text Bonus1Count;
	public TMP_Text Bonus2Count;
	public TMP_Text Bonus3Count;
	public TMP_Text CoinsCount;
	public RectTransform CoinPoint;
	public Transform KeyPoint;
	public Image KeyObject;
	public RectTransform CoinPrefab;
	public GameObject KeyPrefab;
	public GameObject ShareButton;
	public GameObject infinityIcon;
	
	private int _coinsCount;
	
	/// <summary>
	/// Holds the sequences of the flying coins so ButtonContinueAction can find and destroy their
	/// coin objects; that method also clears the list.
	/// </summary>
	private List<Sequence> _startedTweens = new List<Sequence>();
	/// <summary>
	/// Checked in the last fade callback. Once Continue sets it, the tournament panel and the coin
	/// and key animations are not started.
	/// </summary>
	private bool _stopAllAnimations;

	[SerializeField]
	private GameObject _complexityStarElement;

	[SerializeField]
	private CanvasGroup _group1, _group2, _group3, _group4;
	[SerializeField]
	private ParticleSystem _group1Particle, _group2Particle, _group3Particle, _group4Particle;
	[SerializeField]
	private AnimationCurve _curve1, _curve2;

	[SerializeField]
	private UIM3TournamentPanel _m3TournamentPanel;

	protected override void CreateWindow()
	{
		base.CreateWindow();
		ShareButton.SetActive(false);
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		
		_stopAllAnimations = false;
		
		// The HUD is hidden, but the inventory and Alice stay visible, and its buttons stay
		// disabled while the results are shown.
		MonoSingleton<HUDController>.Instance.HideHUD();
		MonoSingleton<HUDController>.Instance.ShowInventory();
		MonoSingleton<HUDController>.Instance.ShowAlice(true);
		MonoSingleton<HUDController>.Instance.DisableButtons();
		
		AudioAssistant.FadeMusic(4, .5f, 4);
		AudioAssistant.Shot("YouWin");

		if (MonoSingleton<AudioManager>.HasInstance)
			MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.GirlJoy);

		// Passes the level number minus one to the complexity lookup; the star element is shown
		// only when the result is positive.
		var complexity = MonoSingleton<GameController>.Instance.GetMatch3Level() - 1;
		complexity = LevelLoadController.GetLevelСomplexity(complexity);

		if (complexity > 0)
			_complexityStarElement.SetActive(0 < complexity);
		else
			_complexityStarElement.SetActive(false);

		// The four groups start transparent so the fade chain in OnWindowStateChanged can
		// reveal them.
		_group1.alpha = 0;
		_group2.alpha = 0;
		_group3.alpha = 0;
		_group4.alpha = 0;
	}

	public override void OnWindowStateChanged()
	{
		base.OnWindowStateChanged();

		switch (CurrentState)
		{
			case WindowState.Open:
				// The key label reads +1 in normal sequences and 0 in infinity mode. This matches
				// PlayAnimations, where the key flies only outside infinity mode.
				KeyObject.GetComponentInChildren<TextMeshProUGUI>().text = LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode ? "+1" : "0";
				_group1Particle.Play();

				// Each group fades in over 0.5 s, and its completion callback starts the next
				// group's particles and fade. The four groups appear in order, about 2 s in total.
				_group1.DOFade(1, 0.5f).OnComplete(() =>
				{
					_group2Particle.Play();

					_group2.DOFade(1, 0.5f).OnComplete(() =>
					{
						_group3Particle.Play();

						_group3.DOFade(1, 0.5f).OnComplete(() =>
						{
							_group4Particle.Play();

							_group4.DOFade(1, 0.5f).OnComplete(() =>
							{
								// Continue may be pressed during the fades; the flag keeps the
								// reward animations from starting once the window is being left.
								if (!_stopAllAnimations)
								{
									_m3TournamentPanel.ShowPanel();
									PlayAnimations();
								}
							});
						});
					});
				});
				break;
		}
	}

	public override void TryCloseWindowByEscapeButton()
	{
		ButtonContinueAction();
	}

	private void PlayAnimations()
	{
		// Spawns at most 40 coin objects and splits larger rewards across them. For a reward of
		// 100 the count clamps to 40 and factor is 2.5: coin 0 sets the HUD to prevValue+2 and
		// coin 39 to prevValue+100. A reward of 10 spawns 10 coins that count up by one each. A
		// reward of zero or less spawns no coins.
		var maxParticleCount = 40;
		var coinPrefabCount = Mathf.Clamp(_coinsCount, _coinsCount, maxParticleCount);
		var parent = UIMainController.Instance.GetComponent<RectTransform>();
		// Uses the same base SetData wrote to the HUD, so the counter climbs from the pre-reward
		// balance to the current one.
		var prevValue = (MonoSingleton<GameController>.Instance.GetCoins() - _coinsCount);

		float maxDuration = 0.0f;

		for (int i = 0; i < coinPrefabCount; i++)
		{
			var coinTr = Instantiate(CoinPrefab, parent, false);

			coinTr.position = CoinPoint.position;
			coinTr.gameObject.SetActive(false);

			// Each coin first bursts 3 units in a random direction from CoinPoint and stays hidden
			// until that move starts. It then flies to the HUD coin point while resizing to that
			// point's size.
			var localShift = Utils.Rotate2DVec(Vector3.down, Random.Range(0, 360)) * 3;

			Sequence seq = DOTween.Sequence();

			Tweener move = coinTr.DOMove(coinTr.position + localShift, .5f).SetEase(_curve1).OnStart(() =>
			{
				coinTr.gameObject.SetActive(true);
				AudioAssistant.Shot("CoinsAdd");
			});

			Tweener move2 = coinTr.DOMove(MonoSingleton<HUDController>.Instance.CoinsDestPoint.position, 0.5f).SetEase(_curve2);

			Tweener resize = coinTr.DOSizeDelta(MonoSingleton<HUDController>.Instance.CoinsDestPoint.sizeDelta, 0.5f);

			// Staggers coins by 0.05 s each, so the 40th coin starts 1.95 s after the first.
			seq.SetDelay(i / 20f);

			float factor = 0;

			if (_coinsCount < 0)
			{
				factor = 1f;
			}
			else if (_coinsCount > maxParticleCount)
			{
				factor = _coinsCount / (float)maxParticleCount;
			}
			else
			{
				factor = _coinsCount > 0 ? 1 : 0;
			}

			var newValue = Mathf.RoundToInt(factor * (i + 1));

			seq.Append(move);
			seq.Append(move2);
			seq.Join(resize);

			// When a coin arrives it is destroyed, and the HUD shows the running total that coin
			// stands for.
			seq.AppendCallback(() =>
			{
				Destroy(coinTr.gameObject);
				MonoSingleton<HUDController>.Instance.coinsCountTextElement.text = (prevValue + newValue).ToString();
			});

			maxDuration = Mathf.Max(seq.Duration());

			// Makes the coin the sequence target; ButtonContinueAction uses this to destroy coins
			// still in flight.
			seq.SetTarget(coinTr);

			_startedTweens.Add(seq);
		}

		if (LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode)
		{
			var newKey = Instantiate(KeyPrefab);
			var trKey = newKey.transform;

			trKey.position = KeyPoint.position;
			trKey.localScale = new Vector3(0.8f, 0.8f, 0.8f);

			// The key waits maxDuration, flies for 1 s to the HUD key point, then refreshes the
			// stars counter from GameController and destroys itself.
			trKey.DOMove(MonoSingleton<HUDController>.Instance.KeysDestPoint.position, 1.0f).SetDelay(maxDuration).OnComplete(() =>
			{
				AudioAssistant.Shot("GetCoin");
				MonoSingleton<HUDController>.Instance.starsCounterTextElement.text = MonoSingleton<GameController>.Instance.GetStars().ToString();
				Destroy(newKey);
			});
		}
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
	}

	public override void ReceiveUIEvents(UIEventsArgs args)
	{
		switch (args.eventType) //Убираем кнопку шары
		{
			case UIEventType.SocialPostShared:
				ShareButton.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Must run before the reward animation: it sets _coinsCount and puts the HUD coin counter at
	/// the balance minus the reward, so the coins can count it back up. The title is blank with the
	/// infinity icon in infinity mode, a chapter-completed title in FUE mode, and the formatted
	/// level number otherwise.
	/// </summary>
	public void SetData(LevelFinishData lfd, int finishedLevel)
	{
		switch (LevelLoadController.SequenceMode)
		{
			case LevelSequenceMod.InfinityMode:
				infinityIcon.SetActive(true);
				LevelNum.text = string.Empty;
				break;
			case LevelSequenceMod.FUEMode:
				infinityIcon.SetActive(false);
				LevelNum.text = Language.Get("ChapterCompletedPopup.Title", "Common");
				break;
			default:
				infinityIcon.SetActive(false);
				LevelNum.text = string.Format(Language.Get("PopupTitle.Level", "Match3"), lfd.levelNum); //Обычный режим
				break;
		}
        MonoSingleton<HUDController>.Instance.coinsCountTextElement.text = (MonoSingleton<GameController>.Instance.GetCoins() - lfd.coins).ToString();
        
		_coinsCount = lfd.coins;
		
		Bonus1Count.text = lfd.bonus1count.ToString();
		Bonus2Count.text = lfd.bonus3count.ToString();
		Bonus3Count.text = (lfd.bonus2count - lfd.bonus3count).ToString();
		CoinsCount.text = "+ " + lfd.coins.ToString();

		_m3TournamentPanel.SetData(lfd, finishedLevel);
	}

	public void ButtonContinueAction()
	{
		_stopAllAnimations = true;
		
		if (MonoSingleton<GameController>.HasInstance)
		{
			// Skipping: the HUD jumps straight to the final coin and star totals, and any coin
			// still tied to a started sequence is destroyed.
			MonoSingleton<HUDController>.Instance.LockUpdateProgress(false);
			MonoSingleton<HUDController>.Instance.coinsCountTextElement.text = MonoSingleton<GameController>.Instance.GetCoins().ToString();
			MonoSingleton<HUDController>.Instance.starsCounterTextElement.text = MonoSingleton<GameController>.Instance.GetStars().ToString();
			
			StopAllCoroutines();

			foreach (Tween tween in _startedTweens)
			{
				if (tween != null)
				{
					if ((tween.target as RectTransform) != null)
					{
						Destroy((tween.target as RectTransform).gameObject);
					}
				}
			}
			_startedTweens.Clear();
			
			// If this level unlocks a booster, the window closes and the unlock popup opens; its
			// LoadGarden callback then quits the level. Otherwise the level is quit at once.
			if (ResourceManager.GetGameSettings().IsNewBoosterUnlocked(MonoSingleton<GameController>.Instance.GetMatch3Level(), out BoosterType boosterType))
			{
				CloseWindow();
				MonoSingleton<Achievements>.Instance.BoosterUnlocked(boosterType);
				UIMainController.Instance.GetWindow<UIBoosterUnlockedWindow>("BoosterUnlocked").SetData(boosterType).OpenPopup(LoadGarden);
			}
			else
			{
				MonoSingleton<GameController>.Instance.QuitMatch3Level();
			}
		}
		else
		{
			MonoSingleton<GameController>.Instance.QuitMatch3Level();
		}
	}

	private void LoadGarden(PopupCallbackParameters obj)
	{
		MonoSingleton<GameController>.Instance.QuitMatch3Level();
	}

	#region Common
	public UIM3TournamentPanel GetM3TournamentPanel()
	{
		return _m3TournamentPanel;
	}
	#endregion
}
