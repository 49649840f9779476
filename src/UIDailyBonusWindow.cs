/*
 * Daily bonus popup. Opening hides the game UI's bottom elements and fills the container. Closing
 * finds the cell for the reward just granted and plays each reward's fly-out animation. Without a
 * booster among those rewards it closes after half a second, otherwise at once. ClosePopUp
 * restores the bottom elements and may trigger the infinite lives tutorial. Reaching the open
 * state shows the daily bonus tutorial; reaching closed clears the cells.
 */
using System.Linq;
using Assets.Scripts.Core;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class UIDailyBonusWindow : UIBaseWindow
{
    public UIDailyBonusContainer container;
    /// <summary>
    /// Set by CheckForShowingFUEs while rewards are granted, and never reset in this code.
    /// </summary>
    public bool canTryShowInfinityLifesFUE;
    
    public override void OpenWindow()
    {
        base.OpenWindow();

        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.HideBottomElements();

        var data = GameController.Instance.DailyBonus.LoadBonusData();
        if (data != null)
        {
            container.UpdateContainer(data);
        }
    }

    public override void CloseWindow()
    {
        // The counter points one past the granted reward, so the granted cell has dayId counter -
        // 1. With no match the popup closes without animations.
        var selectedDayElement = container.GetAllItems().Values.FirstOrDefault(x => 
            x.Origin.dayId == StorageController.Instance.Progress.DailyBonusCounter - 1);
        
        if (selectedDayElement == null)
        {
            ClosePopUp();
            return;
        }

        // Reads the reward icons UIDailyBonusElement created under this cell.
        var rwds = selectedDayElement.rewardsRoot.GetComponentsInChildren<UIRewardItem>();
        bool hasBooster = false;
        
        for (int i = 0; i < rwds.Length; i++)
        {
            if (rwds[i].rewardReference is BoosterReward)
                hasBooster = true;
            
            GameController.Instance.DailyBonus.PlayRewardAnimation(rwds[i]);
        }

        // Without a booster, closing is delayed 0.5 seconds; with one, it closes at once.
        if (!hasBooster)
        {
            InvokeHelper.Invoke(() =>
            {
                ClosePopUp();
            }, 0.5f);
        }
        else
        {
            ClosePopUp();
        }
    }

    void ClosePopUp()
    {
        base.CloseWindow();
        
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.ShowBottomElements();

        if (canTryShowInfinityLifesFUE)
        {
            GameController.Instance.FUE.TryShowFUEConditionsByName("infinite_lives");
        }
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();
        if (CurrentState == WindowState.Open)
        {
            GameController.Instance.FUE.TryShowFUEConditionsByName("dc_daily_bonus", true);
        }
        else if (CurrentState == WindowState.Closed)
        {
            // Cells are removed on close, so OpenWindow rebuilds them each time.
            container.ClearAllItems();
        }
    }

    public void CheckForShowingFUEs(RewardType rewardType)
    {
        switch (rewardType)
        {
            case RewardType.InfiniteLives:
                canTryShowInfinityLifesFUE = true;
                break;
        }
    }
}
