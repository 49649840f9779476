/*
 * Handles the end of a level played as part of a sequence: it opens the win or failure window and
 * reports results. On a win it plays sounds and, outside infinity mode, counts progress for the
 * current daily challenge. It then shows either the sequence-complete window or the level-complete
 * window. It also posts tournament points when tournaments are enabled and the level is high
 * enough, and notifies analytics.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine
{
    public class SequenceLevelFinishHandler : LevelFinishHandler
    {
        int _finishedLevel;
        
        /// <summary>
        /// Flags for the base handler: leftover moves are not turned into powerups, there is no
        /// level reward, energy is not spent on finish, and the level-started check is on.
        /// </summary>
        protected override void Awake()
        {
            ConvertLeftMovesToPowerups = false;
            CheckLevelWasStarted = true;
            RewardForLevelComplete = false;
            NonSpentEnergyOnFinish = true;
        }
        public override void OnLevelWasFinished(LevelFinishData levelFinishData)
        {
            AudioAssistant.Shot("YouWin");
            AudioAssistant.main.PlayMusic("Menu");
            _finishedLevel = GameController.Instance.GetMatch3Level();

            // In infinity mode no window is opened here and challenge progress is not counted.
            if (LevelLoadController.SequenceMode != LevelSequenceMod.InfinityMode)
            {
                GameController.Instance.DailyChallenges.GetCurrentPlayingChallenge().AddCurrentUnlockCount();

                if (LevelLoadController.IsSequenceComplete())
                {
                    var win = UIMainController.Instance.GetWindow<UISequenceCompleteWindow>("SequenceComplete");
                    win.SetData(levelFinishData, _finishedLevel);
                    win.OpenWindow();
                }
                else
                {
                    var win = UIMainController.Instance.GetWindow<UISeqLevelCompleteWindow>("SeqLevelComplete");
                    win.SetData(levelFinishData, _finishedLevel);
                    win.OpenWindow();
                }
            }            

            var tournamentsSettings = ResourceManager.GetTournamentSettings();
            // Example: with a minimum of 10, finishing level 12 posts the points and finishing
            // level 9 does not.
            if (tournamentsSettings.disableTournaments == false && _finishedLevel >= tournamentsSettings.minM3LevelForTournaments)
            {
                int points = SessionAssistant.logic.TournamentPoints;

                MonoSingleton<GameController>.Instance.M3Tournaments.PostScore(points, () => {
                    Debug.Log("GameController.Instance.M3Tournaments.PostScore result");
                });
            }

            SessionAssistant.logic.AnalyticsCollector.OnLevelComplete();
        }
        public override void OnLevelWasFailed()
        { 
            // Move-limited levels open the out-of-moves window and timed levels the time-up
            // window. Collection progress and fail count are passed only for CollectLevelLogic.
            if (!Logic.IsTimerSession)
            {
                var window = UIMainController.Instance.GetWindow<UISeqLevelOutOfMovesWindow>("SeqLevelOutOfMoves");
                if (Logic is CollectLevelLogic)
                {
                    window.SetData(Logic.CurrLevelId, (Logic as CollectLevelLogic).Collecting, (Logic as CollectLevelLogic).FailsCount);
                }
                window.OpenWindow();
            }
            else
            {
                var window = UIMainController.Instance.GetWindow<UISeqLevelTimeUpWindow>("SeqLevelTimeUp");
                if (Logic is CollectLevelLogic)
                {
                    window.SetData(Logic.CurrLevelId, (Logic as CollectLevelLogic).Collecting, (Logic as CollectLevelLogic).FailsCount);
                }
                window.OpenWindow();
            }
        }
    }
}
