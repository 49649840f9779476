/*
 * Drives one quest card in the quest journal. SetQuestGroup binds a quest group and the journal
 * window, and UpdateCurrentQuest takes the group's available quest and fills the icon, title,
 * prices, stage slider and state-dependent buttons. A click on the star, coin or friend button
 * charges its price through GameController and then runs CompleteQuest, which may play a
 * key-flight animation before StartQuest starts the quest and closes the journal window. While an
 * animation runs, journal input is blocked for this group and is unlocked when it ends.
 * DestroyItem plays the closing check-mark animation and then destroys the card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Quests;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// _journal is assigned only in SetQuestGroup, so that call must come before any click handler,
/// animation or DestroyItem.
/// </summary>
public class UIQuestElement : MonoBehaviour, IPoolableObject
{
    public Image questImage; // Иконка квеста
    public TMP_Text questTitle; // Название квеста

    public Button ButtonStarsComplete; // Кнопка начала квеста
    public Button ButtonMoneyComplete; // Кнопка начала квеста за деньги
    public Button ButtonFrendiesComplete; // Кнопка начала квеста за друзей
    public GameObject goCompleteButton; // Объект кнопки начала квеста
    public TMP_Text questButtonTextElement; // Цена начала квеста
    public TMP_Text questButtonMoneyTextElement; // Цена начала квеста
    public TMP_Text questButFriendisTextElement; // Цена начала квеста
    public TMP_Text questTitleTextElement; // Название квеста
    public GameObject questTitleTextElementBG; // Задник названия прогресса квеста
    public GameObject goFinishZeroQuest; // Кнопка бесплатного закрытия квеста
    public GameObject goFinishButton; // Кнопка закрытия активного квеста
    public GameObject goFinishUsingCoinsButton; // Объект кнопки активного квеста с платным завершением
    public TMP_Text finishUsingCoinsButtonTextElement; // Цена завершения активного квеста
    public GameObject goTimer; // Объект таймера
    public TMP_Text timerTextElement; // Надпись таймера
    public UIUpdater timerUpdater; // Апдейтер таймера

    public GameObject goStages; // Объект слайдера этапов
    public Slider stagesSlider; // Слайдер этапов
    public TMP_Text stagesTextElement; // Текст этапов
    public Transform checkMark;
    public Transform buttonPanel;
    public Transform checkMarkTarget;
    public Transform KeyIcon;
    public Transform FlyingKey;

    public Transform[] KeyWaypoints;
    public Transform[] CheckMarkWaypoints;
    public Image QuestBackImage;
    public Color32 backColor;

    public UIProgressBar dailyQuestProgress;
    public Transform giftLights;
    public TMP_Text questProgressText;

    public GameObject icoGift;
    public GameObject icoMail;


    /// <summary>
    /// Copied from quest.PriceStars in SetQuest; the star click compares it with the player's stars
    /// and deducts it.
    /// </summary>
    private int _priceStars; // Цена завершения квеста
    private QuestGroup _questGroup;
    private Quest _quest;
    private UIQuestJournalWindow _journal;
    /// <summary>
    /// Set only by a successful coin purchase so that CompleteQuest skips the key animation;
    /// CompleteQuest clears it in both branches.
    /// </summary>
    private Boolean _clickCoins = false;

    public void SetQuestGroup(QuestGroup questGroup, bool addTitle)
    {
        _journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        _questGroup = questGroup;
        // The journal is looked up before the quest is chosen, because SetProgressDay reads the
        // current day from it.
        UpdateCurrentQuest(addTitle);
    }

    /// <summary>
    /// Fills the day or event-pack progress bar and its percent label. Example: 5 quests with 4
    /// done gives completedCount 3 and one quest left, so the gift lights turn on and the shown
    /// count becomes 5, which is 100%. With 2 of 5 done the lights stay off and the label shows
    /// 40%.
    /// </summary>
    private void SetProgressDay()
    {
        var day = _journal.GetCurrentDay();
        var completedQuests = 0;
        var completedCount = 0f;
        var totalCount = 0;
        // Event quests count the first unlocked event pack that contains the group's first quest
        // id. If no pack matches, eventPack stays the empty dictionary.
        if (_questGroup._quests.Count > 0 && _questGroup._quests[0].EventsQuest)
        {
            var eventPack = new Dictionary<string, Quest>();
            foreach (var it in QuestSystem.Instance.GetUnlokedEventPacks())
                if (it.EventPackQuests.ContainsKey(_questGroup._quests[0].Id))
                {
                    eventPack = it.EventPackQuests;
                    break;
                }

            totalCount = eventPack.Count;
            completedQuests = eventPack.Count(x =>
                x.Value.Status == Quest.State.Complete);
        }
        else
        {
            totalCount = day.GetTotalQuestsCount();
            completedQuests = day.GetCompletedQuestsCount();
        }

        // completedCount stays one below the completed total (0 when nothing is done) and is
        // passed to the bar as a separate float.
        if (completedQuests > 0)
            completedCount = completedQuests - 1;
        var questLeft = totalCount - completedQuests;
        // When exactly one quest is left, the bar and the percent are drawn as if it were already
        // done.
        if (questLeft == 1)
        {
            giftLights.gameObject.SetActive(true);
            completedQuests += 1;
        }
        else
        {
            giftLights.gameObject.SetActive(false);
        }

        dailyQuestProgress.SetData(totalCount, completedQuests, completedCount, false);
        // Integer division truncates, so 2 of 3 shows 66%.
        questProgressText.text = string.Format("{0}%", completedQuests * 100 / totalCount);
        icoGift.SetActive(!IsEventQuest());
        icoMail.SetActive(IsEventQuest());
    }

    /// <summary>
    /// The title key is "chp_" plus the current chapter id, or "evt_" plus the event pack id for
    /// event quests, looked up in the Journal table. _quest must already be set.
    /// </summary>
    private void SetTitle(bool includeTitle)
    {
        if (includeTitle)
        {
            questTitleTextElementBG.SetActive(true);
            questTitleTextElement.text = Language.Get(
                !_quest.EventsQuest
                    ? "chp_" + QuestSystem.Instance.CurrentChaperId
                    : "evt_" + _quest.ParentEventPack.Id, "Journal");
        }
        else
        {
            questTitleTextElementBG.SetActive(false);
        }
    }

    public QuestGroup GetQuestGroup()
    {
        return _questGroup;
    }

    public string GetQuestGroupId()
    {
        return _questGroup.GroupId;
    }

    /// <summary>
    /// SetQuest runs only when the available quest is a different object, so the icon and prices
    /// reload only on a change. The title and buttons refresh on every call, and day progress only
    /// when addTitle is true.
    /// </summary>
    public void UpdateCurrentQuest(bool addTitle)
    {
        var availableQuest = _questGroup.GetAvalailableQuest();
        if (!ReferenceEquals(_quest, availableQuest)) SetQuest(availableQuest);

        SetTitle(addTitle);
        if (addTitle)
            SetProgressDay();
        UpdateElement();
    }

    /// <summary>
    /// Because of short-circuiting, CanCompleteQuest (and its restriction popup) runs only when the
    /// player has fewer than 1 star; otherwise the price check decides. Too few stars opens the
    /// NotEnoughKeys child window.
    /// </summary>
    public void OnButtonCompleteClick()
    {
        var stars = GameController.Instance.GetStars();
        if (stars < 1 && !CanCompleteQuest()) return;

        if (_priceStars <= stars)
        {
            if (GameController.Instance.TrySubstractStars(_priceStars)) CompleteQuest();
        }
        else
        {
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.SwitchChildWindow("NotEnoughKeys");
        }
    }

    /// <summary>
    /// CanCompleteQuest is checked only when coins are below the price. If spending fails, the bank
    /// popup opens on its offers tab with Journal/Quest as the source.
    /// </summary>
    public void OnButtonMoneyCompleteClick()
    {
        var p = GetMoneySkipPrice();
        if (GameController.Instance.GetCoins() < p && !CanCompleteQuest()) return;
        if (GameController.Instance.TrySpendCoins(p))
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogWarningFormat("Quest complete by money (id: {0}", _quest.Id);

            // Set before CompleteQuest so that the key animation is skipped for coin purchases.
            _clickCoins = true;
            CompleteQuest();

            if (MonoSingleton<AnalyticsController>.HasInstance)
                MonoSingleton<AnalyticsController>.Instance.TrackCoinsSpent(p, _quest.Id,"QuestSkip");
        }
        else
        {
            var bank = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            bank.OpenPopup(p1 => { });
            bank.OnOffersTabClick();
            bank.SetSource("Journal", "Quest");
        }
    }

    /// <summary>
    /// No level check here. If spending friends fails, the game window's friends action opens and
    /// the journal closes.
    /// </summary>
    public void OnButtonFrendiesCompleteClick()
    {
        var p = GetFrendiesPrice();
        if (GameController.Instance.TrySpendFrendies(p))
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.LogWarningFormat("Quest complete by friendies (id: {0}", _quest.Id);
            CompleteQuest();
        }
        else
        {
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OnFrendiesButtonClick();
            _journal.SwitchWindow(string.Empty);
        }
    }

    public void OnSpeedUpButtonClick()
    {
    }

    /// <summary>
    /// Closes the journal before completing the active quest.
    /// </summary>
    public void OnButtonFinishClick()
    {
        _journal.SwitchWindow(string.Empty);
        _quest.Complete(true);
    }

    public void UpdateElement()
    {
        UpdateButtons();
        UpdateTexts();
    }

    public void UpdateTexts()
    {
        // The title key is the quest id plus ".Title" in the Quests table; it is skipped while no
        // quest is bound.
        if (_quest != null) questTitle.text = Language.Get(string.Format("{0}.Title", _quest.Id), "Quests");
    }

    public void UpdateBackImage()
    {
        // Only tints event quests; other cards keep whatever color the image already has.
        if (IsEventQuest()) QuestBackImage.color = backColor;
    }

    /// <summary>
    /// Returns true while the current match-3 level is at or below the playable limit; otherwise it
    /// opens the level-restriction info window and returns false.
    /// </summary>
    private bool CanCompleteQuest()
    {
        if (GameController.Instance.GetMatch3Level() <= ResourceManager.GetGameSettings().playableLevelsLimit)
            return true;
        var gameInfoWindow = UIMainController.Instance.GetWindow<UIGameInfoWindow>("GameInfo");
        gameInfoWindow.SetData("Levels_restriction_popup", false);
        gameInfoWindow.OpenWindow();
        return false;
    }

    /// <summary>
    /// When the card is the group's last untimed quest, input is blocked for the group, and
    /// StartQuest later unlocks it. The key animation plays only for quests that cannot be passed
    /// by friends and were not paid with coins.
    /// </summary>
    private void CompleteQuest()
    {
        if (ShouldHideQuestElement())
        {
            _journal.BlockInputByQuest(_questGroup);

            if (!_quest.CanPassQuestByFrendies())
            {
                if (!_clickCoins)
                    PlayStartQuestAnimation(() => { StartQuest(); });
                else
                    StartQuest();
            }
            else
            {
                StartQuest();
            }

            _clickCoins = false;
        }
        else
        {
            _clickCoins = false;
            StartQuest();
        }
    }

    /// <summary>
    /// Input is unlocked and the journal closed before the quest starts, including on the path
    /// where nothing was blocked.
    /// </summary>
    private void StartQuest()
    {
        _journal.UnlockInputByQuest(_questGroup);
        _journal.SwitchWindow(string.Empty);
        _quest.Start(false, true);
    }

    /// <summary>
    /// Quests with a positive DurationTotal never qualify. Example: in a group of 3 with 2 done, 2
    /// &lt; 2 is false, so the method returns true.
    /// </summary>
    private bool ShouldHideQuestElement()
    {
        if (_quest.DurationTotal > 0) return false;
        var totalQuestCount = _questGroup.GetGuestsCount();
        var completedQuestCount = _questGroup.GetCompletedQuestsCount();
        if (completedQuestCount < totalQuestCount - 1) return false;
        return true;
    }

    /// <summary>
    /// Renames the GameObject to the quest id, loads the icon, caches the star price, fills all
    /// three price labels and refreshes the stage slider.
    /// </summary>
    private void SetQuest(Quest quest)
    {
        _quest = quest;
        gameObject.name = quest.Id;
        var icon = ResourceManager.GetLocationAsset<Sprite>("UI/QuestIcons",
            quest.GetQuestIconName(), "png");
        questImage.sprite = icon;
        UpdateTexts();
        _priceStars = quest.PriceStars;
        questButtonTextElement.text = _priceStars.ToString();
        questButtonMoneyTextElement.text = GetMoneySkipPrice().ToString();
        questButFriendisTextElement.text = GetFrendiesPrice().ToString();

        UpdateStages();
    }

    /// <summary>
    /// Only Available and Building change the buttons; any other state leaves them as they were. In
    /// Available, the star-price object shows only for a positive price, and a zero price shows the
    /// free-finish button instead.
    /// </summary>
    private void UpdateButtons()
    {
        var state = _quest.Status;
        switch (state)
        {
            case Quest.State.Available:
                goCompleteButton.SetActive(_quest.PriceStars > 0);
                var canPassQuestByFrendies = _quest.CanPassQuestByFrendies();
                // Quests that can be passed by friends show only the friends button. Other quests
                // show stars, plus the money button when CanBuy is set.
                if (!canPassQuestByFrendies)
                {
                    ButtonMoneyComplete.gameObject.SetActive(_quest.CanBuy);
                    ButtonStarsComplete.gameObject.SetActive(true);
                    ButtonFrendiesComplete.gameObject.SetActive(false);
                }
                else
                {
                    ButtonMoneyComplete.gameObject.SetActive(false);
                    ButtonStarsComplete.gameObject.SetActive(!canPassQuestByFrendies);
                    ButtonFrendiesComplete.gameObject.SetActive(canPassQuestByFrendies);
                }
                goFinishZeroQuest.SetActive(_quest.PriceStars == 0);
                goFinishButton.SetActive(false);
                goFinishUsingCoinsButton.SetActive(false);
                break;
            case Quest.State.Building:
                // In Building, the card shows either the plain finish button or the paid finish
                // button, depending on IsQuestInProgress.
                var inProgress = IsQuestInProgress();
                goCompleteButton.SetActive(false);
                goFinishZeroQuest.SetActive(false);
                goFinishButton.SetActive(!inProgress);
                goFinishUsingCoinsButton.SetActive(inProgress);
                break;
        }
    }

    private void UpdateStages()
    {
        // Example: a 4-quest group with 1 done gets slider max 4, value 1 and the text "1 / 4".
        // Single-quest groups hide the slider.
        var hasStages = !_questGroup.IsSingleQuestGroup();
        goStages.SetActive(hasStages);
        if (hasStages)
        {
            var completedQuestCount = _questGroup.GetCompletedQuestsCount();
            var totalQuestCount = _questGroup.GetGuestsCount();
            stagesSlider.maxValue = totalQuestCount;
            stagesSlider.value = completedQuestCount;
            stagesTextElement.text = string.Format("{0} / {1}", completedQuestCount, totalQuestCount);
        }
    }

    private bool IsQuestWithTimer()
    {
        return _quest.Duration > 0;
    }

    private bool IsQuestInProgress()
    {
        return false;
    }

    private bool IsEventQuest()
    {
        return _quest.EventsQuest;
    }

    private int GetQuestFullTime()
    {
        return _quest.Duration;
    }

    private int GetSecondsLeft()
    {
        return _quest.GetRemainingTime();
    }

    private int GetSkipPrice()
    {
        return _quest.GetSkipPrice();
    }

    private int GetMoneySkipPrice()
    {
        return _quest.GetQuestMoneyPrice();
    }

    private int GetFrendiesPrice()
    {
        return _quest.Frendies;
    }

    public Quest GetQuest()
    {
        return _quest;
    }

    /// <summary>
    /// When IsQuestInProgress is false it refreshes the buttons and texts instead of the timer;
    /// otherwise it writes the remaining time and the current skip price.
    /// </summary>
    private void UpdateTimer()
    {
        if (!IsQuestInProgress())
        {
            UpdateElement();
            return;
        }

        var time = GetSecondsLeft();
        var timeText = TextUtils.SecondsToText(time);
        timerTextElement.text = timeText;

        var skipPrice = GetSkipPrice();
        finishUsingCoinsButtonTextElement.text = skipPrice.ToString();
    }

    /// <summary>
    /// The card starts at zero scale so that the "spawn" tween can grow it. Input stays blocked
    /// until that tween completes, and then two first-use tips are tried. Without a spawn tween,
    /// input is unlocked at once.
    /// </summary>
    public void PlaySpawnAnimation()
    {
        _journal.BlockInputByQuest(_questGroup);
        transform.localScale = Vector3.zero;
        var tween = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "spawn");
        if (tween != null)
            tween.tween.OnComplete(() =>
            {
                _journal.UnlockInputByQuest(_questGroup);
                MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_quest_by_coins");
                MonoSingleton<GameController>.Instance.FUE.TryShowFUEConditionsByName("dc_quest_by_frendies");
            }).Play();
        else
            _journal.UnlockInputByQuest(_questGroup);

        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task");
    }

    /// <summary>
    /// The key flies from the game window's star end point through KeyWaypoints to KeyIcon along a
    /// 0.35 s Catmull-Rom path. The sequence runs the key's scale tween, the flight, the button
    /// panel's "select" tween, the KeyIcon tween and the card's "select" tween, and calls
    /// onCompleted after the last one.
    /// </summary>
    public void PlayStartQuestAnimation(Action onCompleted)
    {
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        var startPosition = gameWindow.StarAnimationEndPoint.position;
        FlyingKey.position = startPosition;
        var scaleTweenFlyingKey = FlyingKey.GetComponent<DOTweenAnimation>();
        var selectTween = buttonPanel.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "select");
        var keyTween = KeyIcon.GetComponent<DOTweenAnimation>();
        var selectTweenKey = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "select");
        var pathWaypoints = KeyWaypoints.Select(point => point.position).ToList();
        // The path ends at KeyIcon and begins at the start position, which is inserted ahead of
        // the waypoints.
        pathWaypoints.Add(KeyIcon.position);
        pathWaypoints.Insert(0, startPosition);
        var mover = FlyingKey.DOPath(pathWaypoints.ToArray(), .35f, PathType.CatmullRom).OnComplete(() =>
        {
            FlyingKey.gameObject.SetActive(false);
        });
        // Once the button "select" tween ends, the price label shows the negative price (for
        // example "-3"), and KeyIcon moves to the panel's parent at zero scale for its own tween.
        selectTween.onComplete.AddListener(() =>
        {
            questButtonTextElement.text = "-" + _priceStars;
            KeyIcon.SetParent(buttonPanel.parent);
            KeyIcon.localScale = Vector3.zero;
        });

        DOTween.Sequence()
            .Append(scaleTweenFlyingKey.tween)
            .Append(mover)
            .Append(selectTween.tween)
            .Append(keyTween.tween)
            .Append(selectTweenKey.tween).OnComplete(() =>
            {
                onCompleted.Invoke();
            }).Play();


        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task_get");
    }

    /// <summary>
    /// The closing sequence runs the panel "close" tween, the check mark's "open" tween, its flight
    /// to the gift lights, its "close" tween and the card's "close" tween; after that the card is
    /// destroyed and input unlocked. Both scales reset to one first so that the close tweens start
    /// from full size.
    /// </summary>
    public void DestroyItem()
    {
        _journal.BlockInputByQuest(_questGroup);
        transform.localScale = Vector3.one;
        buttonPanel.localScale = Vector3.one;
        var selectTween = buttonPanel.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");
        var keyTween = GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");
        var checkTween = checkMark.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "open");
        var checkTweenClose = checkMark.GetComponents<DOTweenAnimation>().FirstOrDefault(o => o.id == "close");
        var pathWaypoints = CheckMarkWaypoints.Select(point => point.localPosition).ToList();
        var worPos = giftLights.position;
        // Placing checkMarkTarget at the gift lights' world position and reading its localPosition
        // gives the end point for checkMark's local-space path.
        checkMarkTarget.transform.position = worPos;
        var localPosition = checkMarkTarget.localPosition;
        pathWaypoints.Add(localPosition);
        var mover = checkMark.DOLocalPath(pathWaypoints.ToArray(), .35f, PathType.CatmullRom);

        DOTween.Sequence()
            .Append(selectTween.tween)
            .Append(checkTween.tween)
            .Append(mover)
            .Append(checkTweenClose.tween)
            .Append(keyTween.tween)
            .OnComplete(() =>
            {
                // Unity defers Destroy until the end of the frame, so the unlock call after it
                // still runs.
                Destroy(gameObject);
                _journal.UnlockInputByQuest(_questGroup);
            }).Play();
        MonoSingleton<AudioManager>.Instance.PlayUISound("ui_task");
    }

    public void Reset()
    {
    }

    public void InitPool()
    {
    }
}
