/*
 * Shows a daily challenge's reward icon and a row of level progress markers, and starts that
 * challenge's match-3 run when play is pressed. OpenWindow loads the icon from an asset bundle and
 * then builds the progress row. The play handler registers the challenge as the one being played,
 * hands its levels and background to LevelLoadController, and only loads or starts the match-3
 * scene when no SessionAssistant.main exists. DailyChallenge must be assigned before the window
 * opens, because OpenWindow reads it without a null check.
 */
using System.Collections.Generic;
using Match3Engine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIChallengesProgressPopup : UIPopupWindow {

public DailyChallenge DailyChallenge;

public Button PlayButton;
public Image RewardImage;

/// <summary>
/// Three alternative layouts, sized for up to ten, seven and five levels. Only one is shown at a
/// time, and each list needs at least one element, because its first element's parent is what gets
/// shown or hidden.
/// </summary>
public List<UIChallengesProgressElement> ProgressAreaTenElements;
public List<UIChallengesProgressElement> ProgressAreaSevenElements;
public List<UIChallengesProgressElement> ProgressAreaFiveElements;

protected override void CreateWindow() {
    if (PlayButton != null) {
        PlayButton.onClick.AddListener(OpenStartMarch3Window);
    }
    
    base.CreateWindow();
}

public override void OpenWindow() {
    base.OpenWindow();

    RewardImage.sprite =
        MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>(DailyChallenge.IconBundle, DailyChallenge.IconPath);

    GenerateProgressElements();
}

private void GenerateProgressElements() {

    var totalElementsCount = DailyChallenge.Match3LevelListLength();

    List<UIChallengesProgressElement> elements;

    // Picks the layout by level count: 0–5 uses the five-slot row, 6–7 the seven-slot row, and
    // anything more the ten-slot row. For example, 6 levels selects ProgressAreaSevenElements and
    // hides the other two parents.
    if (totalElementsCount <= 5) {
        elements = ProgressAreaFiveElements;
        ProgressAreaTenElements[0].transform.parent.gameObject.SetActive(false);
        ProgressAreaSevenElements[0].transform.parent.gameObject.SetActive(false);
    } else if (totalElementsCount > 5  && totalElementsCount <= 7) {
        elements = ProgressAreaSevenElements;
        ProgressAreaTenElements[0].transform.parent.gameObject.SetActive(false);
        ProgressAreaFiveElements[0].transform.parent.gameObject.SetActive(false);
    } else {
        elements = ProgressAreaTenElements;
        ProgressAreaSevenElements[0].transform.parent.gameObject.SetActive(false);
        ProgressAreaFiveElements[0].transform.parent.gameObject.SetActive(false);
    }

    elements[0].transform.parent.gameObject.SetActive(true);
    
    var unlockCount = DailyChallenge.GetCurrentMatch3UnlockCount();
    
    for (int i = 0; i < totalElementsCount; i++) {
        // Levels beyond the layout's capacity get no marker: with 12 levels and the ten-slot row,
        // only indices 0–9 are updated.
        if (i >= elements.Count) break;
        
        // Every marker is first reset to locked, so state left over from an earlier opening does
        // not persist; then the first unlockCount markers are set unlocked (unlockCount 3 marks
        // indices 0–2).
        elements[i].UpdateElement(false);
        
        if (i < unlockCount) {
            elements[i].UpdateElement(true);
        }
    }
}

public void Close() {
    CloseWindow();
}

public override void CloseWindow() {

    base.CloseWindow();
}

public void OpenStartMarch3Window() {

    if (DailyChallenge == null) return;

    MonoSingleton<GameController>.Instance.DailyChallenges
        .SetCurrentPlayingChallenge(DailyChallenge);

    int[] levels = DailyChallenge.GetMatch3Levels(true);
    
    LevelLoadController.SetLevelSequence(LevelSequenceMod.DailyChallangeMode, 
        levels, 
        DailyChallenge.Match3LevelListLength(), 
        DailyChallenge.dailyChallengeSO.match3BG);

    // When a session already exists, the level sequence is set and nothing else happens here.
    if (SessionAssistant.main == null) {

        if (MonoSingleton<SceneLoader>.Instance == null) {
            SceneManager.LoadScene("Match3Scene");
            return;
        }

        // State and end time are recorded only on the SceneLoader path; the direct LoadScene
        // fallback above returns before reaching them.
        DailyChallenge.CurrentState = DailyChallengeState.Progress;
        DailyChallenge.SaveEndTime();

        MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
    }
}

}
