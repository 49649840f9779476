/*
 * Shows the tournament points earned for a finished level and animates them being added to the
 * day, week and month tournament totals. SetData must run first. It hides the panel with alpha 0,
 * stores the earned points and the current scores, or deactivates the group when tournaments are
 * off or the level is too low. ShowPanel then fades in only if the group is still active in the
 * hierarchy. It pulses the three tournament icons and their particles. It starts coroutines that
 * count the earned value down in tPointsCount while counting each total up from its stored score.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class UIM3TournamentPanel : MonoBehaviour
{
    [SerializeField] public CanvasGroup tGroup;
    [SerializeField] public RectTransform tour1Img;
    [SerializeField] public RectTransform tour2Img;
    [SerializeField] public RectTransform tour3Img;
    [SerializeField] public ParticleSystem tour1Particle;
    [SerializeField] public ParticleSystem tour2Particle;
    [SerializeField] public ParticleSystem tour3Particle;
    [SerializeField] public TMP_Text tPointsCount;
    [SerializeField] public TMP_Text tour1Count;
    [SerializeField] public TMP_Text tour2Count;
    [SerializeField] public TMP_Text tour3Count;

    /// <summary>
    /// Points earned by the finished level, the amount both count animations step through.
    /// </summary>
    private int _tPointsCount;

    /// <summary>
    /// Scores captured in SetData as starting values for the count-up animations; they are updated
    /// only when tournaments are enabled.
    /// </summary>
    private int _prevtDayScore;
    private int _prevtWeekScore;
    private int _prevtMonthScore;
    bool _haveConnection;
    public void ShowPanel()
    {
        if (tGroup.gameObject.activeInHierarchy)
        {
            tGroup.DOFade(1f, 0.5f).OnComplete(() =>
            {
                tour1Img.DOScale(1.2f, 0.5f).OnComplete(() => { tour1Img.DOScale(1f, 0.5f); });
                tour1Particle.Play();
                tour2Img.DOScale(1.2f, 0.5f).OnComplete(() => { tour2Img.DOScale(1f, 0.5f); });
                tour2Particle.Play();
                tour3Img.DOScale(1.2f, 0.5f).OnComplete(() => { tour3Img.DOScale(1f, 0.5f); });
                tour3Particle.Play();
                StartCoroutine(TPointsAnimMinus(tPointsCount));
                StartCoroutine(TPointsAnim(tour1Count, _prevtDayScore));
                StartCoroutine(TPointsAnim(tour2Count, _prevtWeekScore));
                StartCoroutine(TPointsAnim(tour3Count, _prevtMonthScore));
                
                MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_level_completed", true);

            });
        }
    }

    /// <summary>
    /// Counts from _prevScore up to _prevScore + _tPointsCount in steps of 5 every 0.02 s, with Min
    /// clamping the last step. For example, 12 points from 100 shows 105, 110, 112. Zero points
    /// leaves the text as SetData set it.
    /// </summary>
    IEnumerator TPointsAnim(TMP_Text text, int _prevScore)
    {
        int added = 0;
        int addedStep = 5;
        while (added < _tPointsCount)
        {
            added += addedStep;
            text.text = (_prevScore + Mathf.Min(added, _tPointsCount)).ToString();
            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// Counts the earned points down to 0 in steps of 5, then restores the "+N" label. For example,
    /// 12 shows 7, 2, 0 and then +12.
    /// </summary>
    IEnumerator TPointsAnimMinus(TMP_Text text)
    {
        int added = _tPointsCount;
        int addedStep = 5;
        while (added > 0)
        {
            added -= addedStep;
            text.text = Mathf.Max(added, 0).ToString();
            yield return new WaitForSeconds(0.02f);
        }

        text.text = "+" + _tPointsCount.ToString();
    }

    public void SetData(LevelFinishData lfd, int finishedLevel )
    {
        // Kept invisible until ShowPanel fades the group in.
        tGroup.alpha = 0;
        _tPointsCount = lfd.tPoints;
        tPointsCount.text = "+" + lfd.tPoints;
        _haveConnection = MonoSingleton<SocialController>.Instance.HasInetConnection(false);

        int dayScore = MonoSingleton<GameController>.Instance.M3Tournaments
            .GetActualScoreByType(M3Tournaments.M3TournamentType.Day);
        int weekScore = MonoSingleton<GameController>.Instance.M3Tournaments
            .GetActualScoreByType(M3Tournaments.M3TournamentType.Week);
        int monthScore = MonoSingleton<GameController>.Instance.M3Tournaments
            .GetActualScoreByType(M3Tournaments.M3TournamentType.Month);
        
        
        // Tournaments show only when settings do not disable them and the finished level reaches
        // the minimum. Otherwise the group is deactivated, which also makes a later ShowPanel do
        // nothing.
        bool enableTournaments = !ResourceManager.GetTournamentSettings().disableTournaments &&
                                 finishedLevel >= ResourceManager.GetTournamentSettings().minM3LevelForTournaments;
        if (enableTournaments)
        {
            _prevtDayScore = dayScore;
            _prevtWeekScore = weekScore;
            _prevtMonthScore = monthScore;
            tour1Count.text = dayScore.ToString();
            tour2Count.text = weekScore.ToString();
            tour3Count.text = monthScore.ToString();
            return;
        }
        else
        {
            tGroup.gameObject.SetActive(false);
            Debug.LogError("Can't get tournaments!");
        }
    }
}
