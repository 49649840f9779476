/*
 * In-match window. On open it shows a cat character only when the user is ready for tournaments,
 * and it starts a coroutine that cycles the cat's animations. Coin, heart and star events are
 * relayed to the HUD. Tournament points fly from a start position to the HUD, and when they land
 * the HUD count rises in steps. ProcessX3TPoints adds the extra two thirds of a tripled reward and
 * relabels the flying element after a delay.
 */
using Match3Engine;
using Spine.Unity;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3Window : UIBaseWindow
{
    [SerializeField] private UIMatch3SettingsPanel _settingsPanel;
    [SerializeField] private CanvasGroup _winText;
    [SerializeField] private ParticleSystem _winTextParticle;
    [SerializeField] private float _animDuration = 1.5f;
    [SerializeField] private GameObject _flyPointsPrefab;
    [SerializeField] private RectTransform _flyPointsEndRect;

    [SerializeField] private SkeletonGraphic catAnimController;
    [SerializeField] private GameObject catObj;

    [SerializeField, SpineAnimation] private string[] catAnims;
    public RewardAnimController AnimController;

    /// <summary>
    /// _cor holds the running count-up and _corCat the cat loop; each is kept so a new start can
    /// stop the previous one.
    /// </summary>
    private Coroutine _cor;
    private Coroutine _corCat;

    public override void OpenWindow()
    {
        base.OpenWindow();

        var isReady = GameController.Instance.IsUserReadyForTournaments();
        catObj.SetActive(isReady);
        
        if (isReady)
        {
            _corCat = StartCoroutine(CatControl());
        }
    }
    
    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        base.ReceiveUIEvents(args);
        switch (args.eventType)
        {
            case UIEventType.CoinsUpdated:
                HUDController.Instance.UpdateCoinsCount();
                break;
            case UIEventType.HeartsUpdated:
                HUDController.Instance.UpdateHeartsCount();
                break;
            case UIEventType.StarsUpdated:
                HUDController.Instance.UpdateStarsCount();
                break;
        }
    }

    /// <summary>
    /// Escape closes through the settings panel only while the pause button is interactable, so it
    /// is ignored whenever pausing is disabled.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
        if (HUDController.HasInstance && HUDController.Instance.PauseButton.interactable)
        {
            _settingsPanel.OnButtonCloseMatch3Click();
        }
    }
    
    public void ButInfoPress()
    {
        UIMainController.Instance.GetWindow<UIMatch3FUEAnimationWindow>("Match3FUEAnimationPopUp").OpenWindow();
    }

    /// <summary>
    /// Fades in over _animDuration, holds for showTime, fades out over _animDuration, then reports
    /// false; with the default 1.5 and showTime 2 the callback fires after about 5 seconds.
    /// </summary>
    public void ShowWinText(float showTime, System.Action<bool> isAnimRunning)
    {
        _winTextParticle.Play();
        Match3Engine.AudioAssistant.Shot("amazing_pop",.2f);

        _winText.DOFade(1f, _animDuration).OnComplete(() =>
        {
            _winText.DOFade(0, _animDuration).SetDelay(showTime).OnComplete(()=>
            {
                isAnimRunning(false);
            });
        });
    }

    public void PlayTournamentPointsAnim(int addCount, Vector3 startPos, bool x3)
    {
        // The logic total is treated as already including addCount, so the display starts below
        // it: total 120 with addCount 20 gives prevValue 100 and a count up to 120.
        int prevValue = Match3Engine.SessionAssistant.logic.TournamentPoints - addCount;

        UIFlyingAnimParams animParams = new UIFlyingAnimParams
        {
            startPoint = startPos,
            startWorldRect = _flyPointsPrefab.GetComponent<RectTransform>()
                .GetWorldRect(MonoSingleton<FieldCamera>.Instance.m3CanvasRect.localScale),
            endPoint = _flyPointsEndRect.position,
            endWorldRect = _flyPointsEndRect.GetWorldRect(MonoSingleton<FieldCamera>.Instance.m3CanvasRect.localScale),
            callback = () => { UpdateTournamentPointsCount(prevValue, addCount); },
            totalRewardCount = addCount,
            flyingAnimType = x3 ? FlyingElementAnimType.MoveX3TPoints : FlyingElementAnimType.MoveTPoints,
            maxMoveDuration = 1.5f,
            ignoreBlocker = true,
        };
        
        // The count is written into the prefab's label before the prefab is handed to the
        // animation controller.
        _flyPointsPrefab.GetComponentInChildren<TextMeshProUGUI>(true).text = addCount.ToString();
        AnimController.PlayAnimation(animParams, _flyPointsPrefab);


        // The cat loop restarts from its beginning, with a 1 second wait and then the intro
        // animation.
        if(_corCat != null)
        {
            StopCoroutine(_corCat);
        }

        _corCat = StartCoroutine(CatControl());
    }

    public void UpdateTournamentPointsCount(int prevValue, int count)
    {
        // A running count-up is stopped so two coroutines never write the HUD value at once.
        if (_cor != null)
        {
            StopCoroutine(_cor);
            HUDController.Instance.ProgressPanel.SetTPointsCount(prevValue + count);
        }

        _cor = StartCoroutine(CountText(prevValue, count));
    }

    /// <summary>
    /// Waits 1 second, plays the first animation, then loops over the last entry as the base idle.
    /// Once specActivate exceeds 1, a random extra plays after the idle; integer Random.Range
    /// excludes its max, so picks run from index 2 to Length-2 and index 1 is never chosen. Counter
    /// trace: 1 idle only, 2 to 6 idle plus random, then reset to 0, so one idle-only cycle in
    /// every six.
    /// </summary>
    private IEnumerator CatControl()
    {
        yield return new WaitForSeconds(1f);
        float animDuration = PlayCatAnim(catAnims[0]);
        yield return new WaitForSeconds(animDuration);
        int specActivate = 0;
        while (true)
        {                
            int baseIdle = catAnims.Length - 1;
            float animDuration1 = PlayCatAnim(catAnims[baseIdle]);
            yield return new WaitForSeconds(animDuration1);
            specActivate += 1;

            if (specActivate > 1)
            {
                int randIdle = Random.Range(2, catAnims.Length - 1);
                float duration = PlayCatAnim(catAnims[randIdle]);
                yield return new WaitForSeconds(duration);
            }
                

            if (specActivate > 5)
            {
                specActivate = 0;
            }
        }            
    }

    /// <summary>
    /// Returns the clip length so the caller waits exactly one play; an unknown name leaves the
    /// current animation running and yields a 1 second fallback.
    /// </summary>
    private float PlayCatAnim(string animName, bool loop = false)
    {
        var anim = catAnimController.SkeletonData.FindAnimation(animName);

        if (anim != null)
        {
            catAnimController.AnimationState.SetAnimation(0, animName, loop);
            return anim.duration;
        }
        return 1f;
    }

    /// <summary>
    /// Counts up in steps of 5 every 0.05 seconds, clamped to count: count 12 shows +5, +10, +12. A
    /// count of 0 skips the loop entirely.
    /// </summary>
    private IEnumerator CountText(int prevValue, int count)
    {
        int added = 0;
        int addedStep = 5;

        while (added < count)
        {
            added = Mathf.Min(added + addedStep, count);
            HUDController.Instance.ProgressPanel.SetTPointsCount(prevValue + added);
            yield return new WaitForSeconds(.05f);
        }

        // Snaps to the logic total, which can differ from prevValue plus count if points changed
        // meanwhile, for example through ProcessX3TPoints.
        HUDController.Instance.ProgressPanel.SetTPointsCount(SessionAssistant.logic.TournamentPoints);
        
        _cor = null;
    }

    public void ProcessX3TPoints(int tPoints, float delay)
    {
        // Adds twice tPoints, so with the base tPoints already counted the total gain is triple:
        // tPoints 10 adds 20 more.
        SessionAssistant.logic.TournamentPoints += tPoints * 3 - tPoints;

        // Only the first sequence's target is relabelled; the Unity bool check skips a null or
        // destroyed target and any target that is not a RectTransform.
        var sequences = AnimController.GetDefaultFlyAnim().sequences;
        if (sequences.Count > 0)
        {
            var rTransform = sequences[0].target as RectTransform;
            if (rTransform)
            {
                InvokeHelper.Invoke(() =>
                {
                    rTransform.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = (tPoints * 3).ToString();
                    HUDController.Instance.GetEnergyBar().SetX3Score(false);
                }, delay);
            }
        }
    }
}
