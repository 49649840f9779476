/*
 * Shows the end-of-level outcome for a match-3 session. On a win, OnLevelWasFinished plays audio,
 * records achievement and leaderboard progress, may unlock a photo fragment and snapshots coins
 * and stars. It then completes the level according to the sequence mode, saves, and opens the
 * level-complete window, either directly or after a share popup. It stores the finished level in
 * _finishedLevel, which OpenLevelCompleteWindow later reads. On a loss, OnLevelWasFailed opens an
 * out-of-moves or a time-up window, depending on whether the session is timed.
 */
#region Using Directives

using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Scripts.Core;

#endregion

namespace Match3Engine
{
	/// <summary>
	/// Отвечает за вывод сообщений об окончании уровня: победа / поражение.
	/// </summary>
	public class LevelFinishHandler : MonoBehaviour
	{
		/// <summary>
		/// Current level logic; its mini-logics, timer flag and concrete type decide what each
		/// outcome shows.
		/// </summary>
		public LevelLogic Logic;

		private int _finishedLevel;


		public bool ConvertLeftMovesToPowerups { get; set; }

		public bool CheckLevelWasStarted { get; set; }

		public bool RewardForLevelComplete { get; set; }

		public bool NonSpentEnergyOnFinish { get; set; }


		/// <summary>
		/// Sets the flag defaults before any finish handling; subclasses can override Awake to
		/// change them.
		/// </summary>
		protected virtual void Awake()
		{
			ConvertLeftMovesToPowerups = true;
			CheckLevelWasStarted = true;
			RewardForLevelComplete = true;
			NonSpentEnergyOnFinish = false;
		}


		/// <summary> Уровень был пройден. </summary>
		public virtual void OnLevelWasFinished(LevelFinishData levelFinishData)
		{
			AudioAssistant.Shot("YouWin", 0f);
			AudioAssistant.main.PlayMusic("Menu");

			Achievements.Instance.LevelComleted(levelFinishData.levelNum);
			SocialServices.PostLevelToLeaderBoard(levelFinishData.levelNum);

			PhotoMiniLogic photoLogic = Logic.GetMiniLogic<PhotoMiniLogic>();
			if (photoLogic)
			{
				PhotoFragment photoFragment = GameController.Instance.Journal.GetRandomPhotoFragment();
				if (photoFragment != null)
				{
					GameController.Instance.Journal.UnlockPhotoFragment(photoFragment);
				}
			}

			// Balances are read before CompleteMatch3Level runs, so oldCoins and oldStars hold the
			// values from before completion.
			int coins = GameController.Instance.GetCoins();
			int stars = GameController.Instance.GetStars();
			levelFinishData.oldCoins = coins;
			levelFinishData.oldStars = stars;

			HUDController.Instance.coinsCountTextElement.text = coins.ToString();
			HUDController.Instance.starsCounterTextElement.text = stars.ToString();
			HUDController.Instance.LockUpdateProgress(true);

			// Read before the completion call, so the tournament check and the window both use the
			// level as it was when played.
			_finishedLevel = GameController.Instance.GetMatch3Level();

			// Infinity and FUE modes pass 0 and true to CompleteMatch3Level, while every other
			// mode passes 1 and false.
			switch (LevelLoadController.SequenceMode)
			{
				case LevelSequenceMod.InfinityMode:
					GameController.Instance.CompleteMatch3Level(0, levelFinishData.coins, true);
					StorageController.Instance.Progress.InfM3LevelCompleted = true;
					break;

				case LevelSequenceMod.FUEMode:
					LevelLoadController.OnFUELevelCompeted(true);
					GameController.Instance.CompleteMatch3Level(0, levelFinishData.coins, true);
					break;

				default:
					GameController.Instance.CompleteMatch3Level(1, levelFinishData.coins, false);
					break;
			}

			StorageController.Instance.SaveAll(true);

			int lvlComplexity = LevelLoadController.GetLevelСomplexity(levelFinishData.levelNum);
			// When sharing is offered, the complete window opens only from the popup's callback,
			// so it appears after the popup.
			if (lvlComplexity > 0 && SocialController.Instance.IsShareAvailable(SocialShareType.LevelCompleted))
			{
				var shareWindow = UIMainController.Instance.GetWindow<UIPopupWindow>("ShareMotivationPopup");
				shareWindow.OpenPopup((PopupCallbackParameters x) => { OpenLevelCompleteWindow(levelFinishData); });
			}
			else
			{
				OpenLevelCompleteWindow(levelFinishData);
			}

			TournamentSettings settings = ResourceManager.GetTournamentSettings();
			// Example: with minM3LevelForTournaments at 10, finishing level 9 posts nothing, while
			// level 10 posts the session's tournament points.
			if (!settings.disableTournaments && _finishedLevel >= settings.minM3LevelForTournaments)
			{
				int tournamentPoints = SessionAssistant.logic.TournamentPoints;
				GameController.Instance.M3Tournaments.PostScore(tournamentPoints,() => { Debug.Log("GameController.Instance.M3Tournaments.PostScore result"); });
			}

			SessionAssistant.logic.AnalyticsCollector.OnLevelComplete(levelFinishData);
		}

		private void OpenLevelCompleteWindow(LevelFinishData levelFinishData)
		{
			UILevelCompleteWindow window = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
			window.SetData(levelFinishData, _finishedLevel);
			window.OpenWindow();
		}


		/// <summary> Уровень был проигран. </summary>
		public virtual void OnLevelWasFailed()
		{
			// Timed sessions get the time-up window and all others the out-of-moves window; only
			// collect levels pass goal and fail data.
			if (!Logic.IsTimerSession)
			{
				UIOutOfMovesWindow window = UIMainController.Instance.GetWindow<UIOutOfMovesWindow>("OutOfMoves");

				if (Logic is CollectLevelLogic)
				{
					window.SetData((Logic as CollectLevelLogic).Collecting, (Logic as CollectLevelLogic).FailsCount);
				}

				window.OpenWindow();
			}
			else
			{
				UITimeUpWindow window = UIMainController.Instance.GetWindow<UITimeUpWindow>("TimeUp");

				if (Logic is CollectLevelLogic)
				{
                    window.SetData((Logic as CollectLevelLogic).Collecting, (Logic as CollectLevelLogic).FailsCount);
				}

				window.OpenWindow();
			}
		}
	}
}
