/*
 * A list item that shows one DailyChallenge. Setting Origin fills in the description, progress,
 * button text and icon. Setting Origin also starts a countdown updater for timed offers. The
 * button opens the progress popup for the same challenge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDailyChallengeItem : UIObject<DailyChallenge>
{
    public Image iconImage;

    public TMP_Text descriptionTextElement;
    public TMP_Text progressTextElement;
    public TMP_Text ButtonText;

    [SerializeField] private GameObject _timerElement;
    [SerializeField] private UIUpdater _timerUpdater;
    [SerializeField] private TMP_Text _timerTextElement;
  
    protected override void OnOriginSet()
    {
        if(Origin == null)
        {
            Debug.LogError("Origin null. UIDailyChallengeItem");
            return;
        }

        string description = string.Empty;

        if (!string.IsNullOrEmpty(Origin.DescriptionKey))
        {
            // The localized text receives the Match3 level count as its first format argument.
            description = string.Format(Language.Get(Origin.DescriptionKey, "Journal"), Origin.Match3LevelListLength());
        }

        descriptionTextElement.text = description;

        // Progress reads as current unlock count against the total, both filled into the localized
        // counter text.
        progressTextElement.text = string.Format(Language.Get("ProgressCounter", "Journal"), Origin.GetCurrentMatch3UnlockCount(), Origin.Match3LevelListLength());
        ButtonText.text = Language.Get("Journal.QuestComplete", "Common");
        iconImage.sprite = AssetBundlesLoader.Instance.GetBundleAssetByName<Sprite>(Origin.IconBundle, Origin.IconPath);
        
        UpdateTimerElemets();
    }

    public void OnButtonClick()
    {
        UIChallengesProgressPopup controller = UIMainController.Instance.GetWindow<UIChallengesProgressPopup>("ChallengeProgressPopup");
        controller.DailyChallenge = Origin;
        controller.OpenWindow();
    }

    private void UpdateTimerElemets()
    {
        if (_timerElement != null)
        {
            if (Origin.IsTimedOffer())
            {
                // Timed offers refresh their text through UpdateTimerText; other offers stop the
                // updater and hide the timer.
                _timerUpdater.StartUpdater(UpdateTimerText);
                _timerElement.SetActive(true);
            }
            else
            {
                _timerUpdater.StopUpdater();
                _timerElement.SetActive(false);
            }
        }
    }

    private void UpdateTimerText()
    {
        // Once expired, the challenge is told its time is up and this item removes itself, so no
        // further text updates run.
        if (Origin.Expired)
        {
            Origin.ChallengeTimeIsUp();
            Destroy(gameObject);
            return;
        }

        int totalSeconds = Origin.GetSecondsLeft();
        if (totalSeconds >= 0)
        {
            // Hours are total hours, not the day-wrapped part: 93784 seconds gives 26.05 hours,
            // floored to 26, then 3 minutes and 4 seconds, shown as 26:03:04. A negative value
            // leaves the text unchanged.
            TimeSpan t = new TimeSpan(0, 0, totalSeconds);
            var t1 = (int) Math.Floor(t.TotalHours);
            _timerTextElement.text = $"{t1:00}:{t.Minutes:00}:{t.Seconds:00}";
        }
    }
}
