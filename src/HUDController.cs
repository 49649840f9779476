/*
 * Drives the match-3 in-game HUD as a scene singleton. It mirrors GameController state (hearts,
 * coins, stars, boosters) into text and buttons, passes level progress values to the progress
 * panel, animates the energy bar toward a score factor, and shows or hides panels through their
 * move tweens. Booster buttons come in two sets picked by the secondary flag. While a booster is
 * selected, HammerBoosterButton calls back into RefreshBoosterButtons, DisablePauseButton and
 * BlurSlots. Coins and stars text can be frozen with LockUpdateProgress, and a task panel hides
 * the HUD until a four-second timer or HideTaskPanel brings it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HUDController : MonoSingleton<HUDController>
{
    #region Fields / Properties

    /// <summary>
    /// Optional: UpdateHeartsCount skips it when unassigned, and otherwise shows it only while
    /// hearts cannot be subtracted.
    /// </summary>
    [SerializeField] private GameObject _infinityHeartImg;

    /// <summary>
    /// Hack for horizontal level
    /// </summary>
    public bool hiddenEnergyBar { set; get; }

    public TMP_Text heartsCountTextElement;
    public TMP_Text heartsTimerTextElement;
    public TextMeshProUGUI coinsCountTextElement;
    public TextMeshProUGUI starsCounterTextElement;
    public GameObject ShufflePopup;
    public GameObject ExplosionChainPopup;
    /// <summary>
    /// Repeating updater that rewrites the heart timer text; UpdateHeartsCount either starts it
    /// with a new callback or stops it.
    /// </summary>
    public UIUpdater timerUpdater;

    public UITweenMoveAnimation ProgressPanelTrans;
    public UITweenMoveAnimation EnergyPanelTrans;
    public UITweenMoveAnimation SettingsPanelTrans;
    public UITweenMoveAnimation UserPanelTrans;
    public UITweenMoveAnimation BoosterPanelTrans;

    public RectTransform CoinsDestPoint;
    public RectTransform KeysDestPoint;

    public UILevelProgressPanel ProgressPanel;
    public EnergyBar EnergyBarSlider;
    public Toggle PauseButton;
    public Button QuitButton;
    public Button BoosterPanelButton;
    public Button BoosterPanelButton_Cancel;
    public Button fueAnimInfoButton;
    /// <summary>
    /// Set by UpdateSelectedBoosterPanel: true after the cancel path, false when the cancel button
    /// is shown.
    /// </summary>
    public bool cancelDisabled = false;

    /// <summary>
    /// Two sets: when secondary is true the code uses HammerBoosterButton2 with SwapBoosterButton,
    /// otherwise HammerBoosterButton with SwapBoosterButton2.
    /// </summary>
    public HammerBoosterButton HammerBoosterButton, HammerBoosterButton2;
    public SwapBoosterButton SwapBoosterButton, SwapBoosterButton2;

    public Button FinishButton;

    /// <summary>
    /// Overlay that BlurSlots shows and UnblurSlots hides while a booster is selected.
    /// </summary>
    public SpriteRenderer BlackCarpet;

    /// <summary>
    /// Picks which booster layout the booster methods drive: either the single panel button with
    /// pop-out hammer and swap buttons, or the directly shown buttons.
    /// </summary>
    public bool secondary = false;
    protected UITaskPanelWindow _taskPanelWindow;

    protected int level;
    protected int score;
    protected int moves;
    protected float timeLeft;
    /// <summary>
    /// When true, UpdateCoinsCount and UpdateStarsCount leave their text unchanged; the hearts
    /// display is not affected.
    /// </summary>
    protected bool _lockUpdateProgress;
    /// <summary>
    /// Handle of the running energy bar animation, kept so that a new SetScore can stop the
    /// previous one.
    /// </summary>
    protected Coroutine currScoreAddCoroutine;
    public GameObject partEffect;

    #endregion

    private void Start()
    {
        // The cancel button starts hidden; UpdateSelectedBoosterPanel swaps it with the open
        // button.
        BoosterPanelButton_Cancel.gameObject.SetActive(false);

        UpdateHeartsCount();
        UpdateCoinsCount();
        UpdateStarsCount();

        // Debug shortcut that asks the session logic to finish the current level at once.
        FinishButton.onClick.AddListener(() =>
        {
            { StartCoroutine(SessionAssistant.logic.ForceFinishLevel()); }
        });
        // Visible only when both DebugMode and enableM3ForceFinishButton are set in the general
        // settings.
        FinishButton.gameObject.SetActive(ResourceManager.GetGeneralSettings().DebugMode && ResourceManager.GetGeneralSettings().enableM3ForceFinishButton);
    }

    /// <summary>
    /// With cancel true, both boosters are deselected, the open button comes back, and the buttons
    /// are refreshed so their visuals and the blur overlay follow. With cancel false, it only swaps
    /// in the cancel button.
    /// </summary>
    public void UpdateSelectedBoosterPanel(bool cancel)
    {
        if (cancel)
        {
            cancelDisabled = true;
            if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Swap))
            {
                MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Swap);
            }

            if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
            {
                MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
            }

            BoosterPanelButton.gameObject.SetActive(true);
            BoosterPanelButton_Cancel.gameObject.SetActive(false);
            RefreshBoosterButtons();
        }
        else
        {
            cancelDisabled = false;
            BoosterPanelButton.gameObject.SetActive(false);
            BoosterPanelButton_Cancel.gameObject.SetActive(true);
        }
    }

    #region Public API

    public void UpdateCoinsCount()
    {
        if (!_lockUpdateProgress)
        {
            coinsCountTextElement.text = MonoSingleton<GameController>.Instance.GetCoins().ToString();
        }
    }

    public void UpdateStarsCount()
    {
        if (!_lockUpdateProgress)
        {
            starsCounterTextElement.text = MonoSingleton<GameController>.Instance.GetStars().ToString();
        }
    }

    /// <summary>
    /// Two modes are chosen by CanSubstractHeart. In the normal mode the count is shown, and the
    /// timer either counts down to the next recovered heart or, at the heart limit, shows a
    /// localized full label with the updater stopped. In the unlimited mode the count is blanked
    /// and the timer shows how long hearts stay protected.
    /// </summary>
    public void UpdateHeartsCount()
    {
        GameController controller = MonoSingleton<GameController>.Instance;
        bool canSubstractHeart = controller.CanSubstractHeart();
        if (canSubstractHeart)
        {
            heartsCountTextElement.text = controller.GetHearts().ToString();
            if (!controller.IsHeartsLimitReached())
            {
                timerUpdater.StartUpdater(() =>
                {
                    heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
                });
            }
            else
            {
                timerUpdater.StopUpdater();
                heartsTimerTextElement.text = Language.Get("HUD.HeartsFull", "Common");
            }
        }
        else
        {
            heartsCountTextElement.text = string.Empty;
            timerUpdater.StartUpdater(() =>
            {
                heartsTimerTextElement.text = GetTimeLeftNotLoseHeartsString();
            });
        }

        // Shown exactly in the unlimited mode.
        if (_infinityHeartImg != null)
        {
            _infinityHeartImg.SetActive(!canSubstractHeart);
        }
    }

    /// <summary>
    /// The controller value is taken as seconds, and minutes and seconds are printed with two
    /// digits each; for example, 125 gives "02:05".
    /// </summary>
    private string GetHeartRecoveryTimeLeftString()
    {
        TimeSpan time = new TimeSpan(0, 0, MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft());
        return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }

    /// <summary>
    /// Adds an hours field only when at least an hour is left: 3725 seconds gives "1:02:05", while
    /// 125 gives "02:05".
    /// </summary>
    private string GetTimeLeftNotLoseHeartsString()
    {
        TimeSpan time = new TimeSpan(0, 0, MonoSingleton<GameController>.Instance.GetTimeLeftNotLoseHearts());
        return time.Hours > 0
            ? string.Format("{0:0}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds)
            : string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
    }

    public void LockUpdateProgress(bool locked)
    {
        _lockUpdateProgress = locked;
    }

    /// <summary>
    /// StopAllCoroutines runs first so a running score animation cannot push the bar back up after
    /// it is zeroed. Then the bar, x3 marker, points, level, moves and task slots are cleared.
    /// </summary>
    public void ResetToInitialState()
    {
        StopAllCoroutines();
        EnergyBarSlider.Value = 0.0f;
        EnergyBarSlider.SetX3Score(false);
        ProgressPanel.SetTPointsCount(0);
        ProgressPanel.SetLevelNum(0);
        ProgressPanel.SetMovesCount(0);
        ProgressPanel.ClearSlots();
    }

    /// <summary>
    /// Clears only the task slots; level, moves and the bar keep their values.
    /// </summary>
    public void ResetProgress()
    {
        ProgressPanel.ClearSlots();
    }

    public EnergyBar GetEnergyBar()
    {
        return EnergyBarSlider;
    }

    /// <summary>
    /// Shows the dark overlay and tints every sprite under each cached Water tile to 30% grey so
    /// those tiles read as dimmed. Tiles are touched only when the field has Water items cached.
    /// </summary>
    public void BlurSlots()
    {
        BlackCarpet.gameObject.SetActive(true);
        {
            if (FieldAssistant.main.HasCachedItems(typeof(Water)))
            {
                Color blurColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);
                foreach (MonoBehaviour tile in FieldAssistant.main.GetCachedItems(typeof(Water)))
                {
                    {
                        foreach (SpriteRenderer tileRenderer in tile.GetComponentsInChildren<SpriteRenderer>())
                        {
                            tileRenderer.color = blurColor;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reverse of BlurSlots: it hides the overlay and sets the tint back to white, the neutral
    /// multiply color. If the overlay reference is missing, it logs and returns without touching
    /// any tiles.
    /// </summary>
    public void UnblurSlots()
    {
        if (BlackCarpet == null)
        {
            Debug.LogError("BlackCarpet in HUDController is absent!");
            return;
        }

        BlackCarpet.gameObject.SetActive(false);
        {
            if (FieldAssistant.main.HasCachedItems(typeof(Water)))
            {
                foreach (MonoBehaviour tile in FieldAssistant.main.GetCachedItems(typeof(Water)))
                {
                    {
                        foreach (SpriteRenderer tileRenderer in tile.GetComponentsInChildren<SpriteRenderer>())
                        {
                            tileRenderer.color = Color.white;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The level number is kept in the protected field as well as shown.
    /// </summary>
    public void SetLevelNum(int levelNum)
    {
        level = levelNum;
        ProgressPanel.SetLevelNum(levelNum);
    }

    public void SetNoLevelNum()
    {
        ProgressPanel.SetNoLevelNum();
    }

    public void SetInfLevelNum()
    {
        ProgressPanel.SetInfLevelNum();
    }

    public void SetSeqLevelNum(int levelNum, int levelCount)
    {
        level = levelNum;
        ProgressPanel.SetSeqLevelNum(levelNum, levelCount);
    }

    public void SetMovesCount(int count)
    {
        moves = count;
        ProgressPanel.SetMovesCount(count);
    }

    /// <summary>
    /// Stored in timeLeft, and then the stored value is shown.
    /// </summary>
    public void SetTimeLeft(float time)
    {
        timeLeft = time;
        ProgressPanel.SetTimeLeft(timeLeft);
    }

    public void SetTimeLimitMode(bool enabled)
    {
        ProgressPanel.SetTimeLimitMode(enabled);
    }

    /// <summary>
    /// New slots start at zero collected; this overload gives the slot a target so it renders as
    /// count/need.
    /// </summary>
    public void AddSlotToCollectPanel(int chipId, int needChips)
    {
        UICollectTaskInfo taskInfo = ProgressPanel.AddSlot(chipId);
        taskInfo.SetData(0, needChips);
    }

    /// <summary>
    /// Count-only variant: the slot shows a plain number with no target.
    /// </summary>
    public void AddSlotToCollectPanel(int chipId)
    {
        UICollectTaskInfo taskInfo = ProgressPanel.AddSlot(chipId);
        taskInfo.SetData(0);
    }

    /// <summary>
    /// Returns null when the panel has no slot for id, so callers can skip their fly-to animation.
    /// </summary>
    public Vector3? GetCollectPanelSlotPos(int id)
    {
        UICollectTaskInfo slot = ProgressPanel.GetSlot(id);
        if (slot != null)
        {
            return slot.GetPos();
        }

        return null;
    }

    /// <summary>
    /// Updates an existing slot and plays its particle burst; an unknown id does nothing. The
    /// truthiness test uses Unity's object check, so a destroyed slot is skipped too.
    /// </summary>
    public void SetCollectPanelSlotData(int id, int count, int need)
    {
        UICollectTaskInfo slot = ProgressPanel.GetSlot(id);
        if (slot)
        {
            slot.SetData(count, need);
            slot.PlayPartEffect();
        }
    }

    public void SetCollectPanelSlotData(int id, int count)
    {
        UICollectTaskInfo slot = ProgressPanel.GetSlot(id);
        if (slot)
        {
            slot.SetData(count);
        }
    }

    /// <summary>
    /// Restarts the energy bar animation toward factor, stopping any previous one so two routines
    /// never lerp the same bar.
    /// </summary>
    public void SetScore(int newScore, float factor)
    {
        score = newScore;
        if (currScoreAddCoroutine != null)
        {
            StopCoroutine(currScoreAddCoroutine);
        }

        currScoreAddCoroutine = StartCoroutine(SetScoreRoutine(newScore, factor));
    }

    /// <summary>
    /// Each frame closes a share of the remaining gap: Lerp with t = deltaTime*10, so at 60 fps
    /// about a sixth of the gap closes per frame. Only increases animate; if factor is at or below
    /// the current value, the loop is skipped and the bar jumps to factor. The final assignment
    /// snaps the bar to the exact target.
    /// </summary>
    protected IEnumerator SetScoreRoutine(int score, float factor)
    {
        while (EnergyBarSlider.Value < factor)
        {
            EnergyBarSlider.Value = Mathf.Lerp(EnergyBarSlider.Value, factor, Time.deltaTime * 10f);
            yield return 0;
        }

        EnergyBarSlider.Value = factor;
        yield break;
    }

    /// <summary>
    /// ShowHUD and HideHUD drive the progress, settings, energy and booster panels together.
    /// HideHUD passes dontRefresh, so the booster selection is left alone.
    /// </summary>
    public void ShowHUD()
    {
        ProgressPanelTrans.ShowElement(UIAnimationMode.Default);
        SettingsPanelTrans.ShowElement(UIAnimationMode.Default);
        ShowEnergyBar();
        ShowBoosterPanel();
    }

    public void HideHUD()
    {
        ProgressPanelTrans.HideElement(UIAnimationMode.Default);
        SettingsPanelTrans.HideElement(UIAnimationMode.Default);
        HideEnergyBar();
        HideBoosterPanel(true);
    }

    /// <summary>
    /// The user panel object is activated before its show tween runs; HideOnlyInventory deactivates
    /// it right after starting the hide tween.
    /// </summary>
    public void ShowOnlyInventory()
    {
        UserPanelTrans.gameObject.SetActive(true);
        UserPanelTrans.ShowElement(UIAnimationMode.Default);
    }

    public void HideOnlyInventory()
    {
        UserPanelTrans.HideElement(UIAnimationMode.Default);
        UserPanelTrans.gameObject.SetActive(false);
    }

    public void DisableButtons()
    {
        DisableBoosterPanel();
        DisablePauseButton();
    }

    public void EnableButtons()
    {
        EnablePauseButton();
        EnableBoosterPanel();
    }

    /// <summary>
    /// Turning the toggle off first closes the pause state before the toggle becomes
    /// non-interactive; Unity's Toggle fires its value-changed event when isOn actually changes.
    /// Quit and the info button are locked along with it.
    /// </summary>
    public void DisablePauseButton()
    {
        PauseButton.isOn = false;
        PauseButton.interactable = false;
        QuitButton.interactable = false;
        EnableInfoFueAnimButton(false);
    }

    public void EnablePauseButton()
    {
        PauseButton.interactable = true;
        QuitButton.interactable = true;
        EnableInfoFueAnimButton(true);
    }

    /// <summary>
    /// When the FUE animation window has no mechanics to show, the info button is hidden outright
    /// rather than toggled, and EnablePauseButton will not bring it back.
    /// </summary>
    public void EnableInfoFueAnimButton(bool status)
    {
        UIMatch3FUEAnimationWindow fueAnimWin =
            UIMainController.Instance.GetWindow<UIMatch3FUEAnimationWindow>("Match3FUEAnimationPopUp");
        if (fueAnimWin.GetLevelMechanicsCountToShow() > 0)
        {
            fueAnimInfoButton.interactable = status;
        }
        else
        {
            fueAnimInfoButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Starts rotated 224 degrees about Z and tweens to upright and full scale together over 0.6 s.
    /// HideShufflePopup runs the reverse, shrinking to 0.01 and deactivating when done.
    /// </summary>
    public void ShowShufflePopup()
    {
        ShufflePopup.SetActive(true);
        Sequence tw = DOTween.Sequence();
        ShufflePopup.transform.rotation = Quaternion.AngleAxis(224f, Vector3.forward);
        tw.Append(ShufflePopup.transform.DORotate(Vector3.zero, 0.6f));
        tw.Join(ShufflePopup.transform.DOScale(1f, 0.6f));
    }

    public void HideShufflePopup()
    {
        Sequence tw = DOTween.Sequence();
        tw.Append(ShufflePopup.transform.DORotate(Vector3.forward * 224, 0.6f));
        tw.Join(ShufflePopup.transform.DOScale(0.01f, 0.6f));
        tw.OnComplete(() => { ShufflePopup.SetActive(false); });
    }

    /// <summary>
    /// Spawns a fresh popup for each call under the windows root. The world position gets z = 0 and
    /// is converted to screen space with the UI camera before being handed to the tween, along with
    /// the chain length.
    /// </summary>
    public void ShowExplosionChainPopup(Vector3 pos, int length)
    {
        GameObject explosionChainPopup = Instantiate(ExplosionChainPopup, UIMainController.Instance.windowsRoot, false);
        UIExplosionChainPopupTween tween = explosionChainPopup.GetComponent<UIExplosionChainPopupTween>();
        pos.z = 0;
        pos = UIMainController.Instance.GetUICamera().WorldToScreenPoint(pos);
        tween.pos = pos;
        tween.length = length;
        tween.ShowElement(UIAnimationMode.Default);
    }

    /// <summary>
    /// Hides the HUD, fills and opens the task panel, and schedules mHideTaskPanel by name after 4
    /// seconds, so renaming that method breaks the timer. The delay argument is not read here.
    /// </summary>
    public void ShowTaskPanel(int levelNum, Dictionary<string, KeyValuePair<int, int>> data, float delay)
    {
        _taskPanelWindow = UIMainController.Instance.GetWindow<UITaskPanelWindow>("TaskPanel");
        HideHUD();
        _taskPanelWindow.SetData(data);
        _taskPanelWindow.OpenWindow();
        _taskPanelWindow.GetComponent<UITweenMoveAnimation>().ShowElement(UIAnimationMode.Default);
        Invoke("mHideTaskPanel", 4f);
    }

    /// <summary>
    /// Lets callers close the panel early. mHideTaskPanel clears the window reference, so the later
    /// timed call finds nothing and returns.
    /// </summary>
    public void HideTaskPanel()
    {
        mHideTaskPanel();
    }

    /// <summary>
    /// Restores the HUD and field, runs the panel's hide tween, and closes the window 2 seconds
    /// later so the tween can finish.
    /// </summary>
    private void mHideTaskPanel()
    {
        if (_taskPanelWindow)
        {
            ShowHUD();
            MonoSingleton<FieldCamera>.Instance.ShowField();
            _taskPanelWindow.GetComponent<UITweenMoveAnimation>().HideElement(UIAnimationMode.Default);
            _taskPanelWindow.Invoke("CloseWindow", 2f);
            _taskPanelWindow = null;
        }
    }

    /// <summary>
    /// The settings panel's show tween is started and the object is then deactivated; HideInventory
    /// reactivates it before starting the hide tween.
    /// </summary>
    public void ShowInventory()
    {
        UserPanelTrans.gameObject.SetActive(true);
        UserPanelTrans.ShowElement(UIAnimationMode.Default);
        SettingsPanelTrans.ShowElement(UIAnimationMode.Default);
        SettingsPanelTrans.gameObject.SetActive(false);
    }

    public void HideInventory()
    {
        UserPanelTrans.HideElement(UIAnimationMode.Default);
        UserPanelTrans.gameObject.SetActive(false);
        SettingsPanelTrans.gameObject.SetActive(true);
        SettingsPanelTrans.HideElement(UIAnimationMode.Default);
    }

    public void ShowAlice(bool happy = false)
    {
        UIMainController.Instance.GetWindow<UIMatch3AliceWindow>("Match3Alice").ShowAlice(happy);
    }

    public void HideAlice(bool happy = false)
    {
        UIMainController.Instance.GetWindow<UIMatch3AliceWindow>("Match3Alice").HideAlice(happy);
    }

    /// <summary>
    /// In the secondary layout, the container of the booster panel button is shown. Otherwise at
    /// most one button is shown: the hammer if unlocked, else the swap if unlocked.
    /// </summary>
    public void ShowBoosterPanel()
    {
        if (secondary)
        {
            BoosterPanelButton.GetComponentInParent<UITweenMoveAnimation>().ShowElement(UIAnimationMode.Default);
        }
        else if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer))
        {
            HammerBoosterButton.Tween.ShowElement(UIAnimationMode.Default);
        }
        else if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Swap))
        {
            SwapBoosterButton2.Tween.ShowElement(UIAnimationMode.Default);
        }
    }

    /// <summary>
    /// Mirrors ShowBoosterPanel, with null checks. In the secondary layout, unless dontRefresh is
    /// set, the pop-out buttons are also hidden, which deselects any selected booster.
    /// </summary>
    public void HideBoosterPanel(bool dontRefresh = false)
    {
        if (secondary)
        {
            if (BoosterPanelButton != null)
            {
                UITweenMoveAnimation tween = BoosterPanelButton.GetComponentInParent<UITweenMoveAnimation>();
                if (tween != null)
                {
                    tween.HideElement(UIAnimationMode.Default);
                }
            }

            if (!dontRefresh)
            {
                MonoSingleton<HUDController>.Instance.HideBoosterButtons();
            }
        }
        else if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer) && HammerBoosterButton != null)
        {
            HammerBoosterButton.Tween.HideElement(UIAnimationMode.Default);
        }
        else if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Swap) && SwapBoosterButton2 != null)
        {
            SwapBoosterButton2.Tween.HideElement(UIAnimationMode.Default);
        }
    }

    /// <summary>
    /// Reports each unlocked booster to Achievements every time this runs, then makes buttons
    /// interactable. In the secondary layout that is the panel button. Otherwise the hammer follows
    /// its unlock state, and the swap is set only when unlocked, so a locked swap keeps its current
    /// state.
    /// </summary>
    public void EnableBoosterPanel()
    {
        bool hammerBoosterUnlocked = !MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer);
        bool swapBoosterUnlocked = !MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Swap);
        if (hammerBoosterUnlocked)
        {
            MonoSingleton<Achievements>.Instance.BoosterUnlocked(BoosterType.Hammer);
        }

        if (swapBoosterUnlocked)
        {
            MonoSingleton<Achievements>.Instance.BoosterUnlocked(BoosterType.Swap);
        }

        if (secondary)
        {
            BoosterPanelButton.interactable = true;
        }
        else
        {
            HammerBoosterButton.Interactable = hammerBoosterUnlocked;
            if (swapBoosterUnlocked)
            {
                SwapBoosterButton2.Interactable = true;
            }
        }
    }

    /// <summary>
    /// The secondary layout also closes the pop-out buttons. Otherwise this follows the same
    /// hammer-then-swap choice as ShowBoosterPanel, so only one button is disabled.
    /// </summary>
    public void DisableBoosterPanel()
    {
        if (secondary)
        {
            BoosterPanelButton.interactable = false;
            MonoSingleton<HUDController>.Instance.HideBoosterButtons();
        }
        else if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer))
        {
            HammerBoosterButton.Interactable = false;
        }
        else if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Swap))
        {
            SwapBoosterButton2.Interactable = false;
        }
    }

    /// <summary>
    /// Locks the click handler of the hammer button for the active layout. The button stays visible
    /// and interactable, but its click action returns early.
    /// </summary>
    public void HiddenLockHammerBoosterButton(bool locked)
    {
        HammerBoosterButton button = secondary
                    ? HammerBoosterButton2
                    : HammerBoosterButton;
        if (locked)
        {
            button.Disable();
        }
        else
        {
            button.Enable();
        }
    }

    /// <summary>
    /// Hack for horizontal level
    /// </summary>
    public void HiddenLockSwapBoosterButton(bool locked)
    {
        // Uses SwapBoosterButton in the secondary layout and SwapBoosterButton2 otherwise, the
        // same pairing as the rest of the class.
        SwapBoosterButton button = secondary
                    ? SwapBoosterButton
                    : SwapBoosterButton2;
        if (locked)
        {
            button.Disable();
        }
        else
        {
            button.Enable();
        }
    }

    /// <summary>
    /// Set by ShowBoosterButtons and cleared by HideBoosterButtons.
    /// </summary>
    public bool IsBoosterButtonsShown { get; private set; }

    /// <summary>
    /// Only the secondary layout has pop-out buttons; each is shown if its tween exists and its
    /// booster is unlocked. The flag is set in both layouts.
    /// </summary>
    public void ShowBoosterButtons()
    {
        if (secondary)
        {
            UITweenMoveAnimation tween = HammerBoosterButton2.Tween;
            if (tween && !MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer))
            {
                tween.ShowElement(UIAnimationMode.Default);
            }

            UITweenMoveAnimation tween2 = SwapBoosterButton.Tween;
            if (tween2 && !MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Swap))
            {
                tween2.ShowElement(UIAnimationMode.Default);
            }
        }

        IsBoosterButtonsShown = true;
    }

    /// <summary>
    /// Works on the secondary-layout pair whatever the value of secondary. Any selected booster is
    /// deselected before the refresh, so the refresh drops the blur and re-enables pause.
    /// </summary>
    public void HideBoosterButtons()
    {
        UITweenMoveAnimation tween = HammerBoosterButton2.Tween;
        UITweenMoveAnimation tween2 = SwapBoosterButton.Tween;
        if (tween)
        {
            tween.HideElement(UIAnimationMode.Default);
        }

        if (tween2)
        {
            tween2.HideElement(UIAnimationMode.Default);
        }

        if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
        {
            MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
        }

        if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Swap))
        {
            MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Swap);
        }

        RefreshBoosterButtons();
        IsBoosterButtonsShown = false;
    }

    /// <summary>
    /// Refreshes the pair for the active layout. Each button recomputes its state from
    /// GameController and applies the swap lock, pause and blur side effects.
    /// </summary>
    public void RefreshBoosterButtons()
    {
        if (secondary)
        {
            HammerBoosterButton2.Refresh();
            SwapBoosterButton.Refresh();
        }
        else
        {
            HammerBoosterButton.Refresh();
            SwapBoosterButton2.Refresh();
        }
    }

    public void ShowEnergyBar()
    {
        if (!hiddenEnergyBar)
        {
            EnergyPanelTrans.ShowElement(UIAnimationMode.Default);
        }
    }

    public void HideEnergyBar()
    {
        EnergyPanelTrans.HideElement(UIAnimationMode.Default);
    }

    /// <summary>
    /// The spawned effect is placed on the tournament points element and destroyed after its
    /// particle system's main duration.
    /// </summary>
    public void PlayTPointsPartEffect()
    {
        GameObject part = Instantiate(partEffect);
        part.transform.position = ProgressPanel.TournamentPoints.transform.position;
        Destroy(part, part.GetComponent<ParticleSystem>().main.duration);
    }

    #endregion
}
