/*
 * Lists the daily challenges currently available and, when there is at least one, triggers the
 * "dc_open" tutorial step.
 */
using Match3Engine;
using UnityEngine;

public class UIDailyChallengesPopup : UIPopupWindow {

public UIChallengesInboxContainer ChallengesContainer;
    
protected override void CreateWindow() {
    // The container is initialised before the base window setup runs.
    ChallengesContainer.Init();
    base.CreateWindow();
}

public override void OpenWindow() {
    base.OpenWindow();

    var dailyChallenges = MonoSingleton<GameController>.Instance.DailyChallenges
        .GetAvailableDailyChallenges();

    // With no available challenges, the container keeps whatever it held before and no tutorial is
    // shown.
    if (dailyChallenges != null && dailyChallenges.Count > 0) {
        ChallengesContainer.UpdateContainer(dailyChallenges);
        
        ShowFue();
    }
}

private void ShowFue() {
    MonoSingleton<GameController>.Instance.DailyChallenges
        .ShowFUE("dc_open", null);
}

public void Close() {
    CloseWindow();
}

public override void CloseWindow() {

    base.CloseWindow();
}

public void Process() {
}

public void ItemClicked(UIRequestItem info) {
}
}
