/*
 * Drives the garden plantations. Init finds every Plantation in the scene and refreshes each one,
 * which ties an unlocked PlantElement to its plantation, recomputes its watering state from server
 * time, and updates icons and plant visuals. Watering and collecting a reward both require
 * reliable server time. Watering advances the pour count and, after a delay, the growth visuals,
 * while collecting pays coins and resets the count once the reward popup closes. UpdateTimer is
 * called repeatedly while a plant waits between waterings and refreshes the plantation when the
 * wait is over. Leftover reward counts found at start are turned into boosters and shown in a
 * queued popup.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Контроллер для сада рецептов
/// </summary>

public class PlantationController : IGameUnit
{

    #region Public Methods

    #region Methods

    public void OnGameReset()
    {

    }

    public void OnGameStart()
    {

    }

    public void OnLevelChanged(string levelName)
    {

    }

    /// <summary>
    /// Must run before GetPlantationById or RefreshPlantations, which read the array found here;
    /// only Init fills _plantations.
    /// </summary>
    public void Init()
    {
        _plantations = GameObject.FindObjectsOfType<Plantation>();
        RefreshPlantations();

        ProcessCurrentUserRewards();
    }

    /// <summary>
    /// Обновления плантации по рецепту
    /// </summary>
    /// <param name="plantation"></param>
    public void RefreshPlantation(Plantation plantation)
    {
        // A plantation without an id cannot be matched to a PlantElement, so it is logged and left
        // untouched.
        if (plantation == null || String.IsNullOrEmpty(plantation.id))
        {
            Debug.LogError("Fix plantation, please!");
            return;
        }

        var plant = GameController.Instance.MagicBox.GetPlantElementByName(plantation.id);

        // Locked or unknown plants are skipped, so no timer or icon is set up for them. For the
        // rest, RecalculateTimer runs before RefreshPlantationIcon so the icon reflects the
        // freshly computed pour state.
        if (plant != null && plant.Unlocked)
        {
            plantation.plantElement = plant;
            plantation.plCont = this;
            plantation.EnableUpdate(true);
            ProcessCurrentUserCompability(plantation);
            RecalculateTimer(plant);
            RefreshPlantationIcon(plant.currentPourState, plantation);
            ChangeGrowingStateByPourCount(plant, plantation);
        }
    }

    /// <summary>
    /// Кастыль для совместимости с уже созданными плантациями
    /// </summary>
    /// <param name="plantation"></param>
    private void ProcessCurrentUserCompability(Plantation plantation)
    {
        // Forces the plantation's building to the final skin if it is not yet Built, so the
        // plantation always stands on a built building.
        var building = GameController.Instance.Locations.GetBuildingByName(plantation.buildingName);

        if (building != null)
        {
            if (building.CurrentState != Building.State.Built)
            {
                building.StepProgress(FINAL_SKIN_NAME);
            }
        }
    }

    /// <summary>
    /// Обработка наград
    /// </summary>
    private void ProcessCurrentUserRewards()
    {
        // Sums the unclaimed reward counts of all plant elements; with none, no boosters are
        // crafted and no popup is queued.
        var totalRewardsCount = 0;
        foreach (var plant in GameController.Instance.MagicBox.GetAllPlantElements())
        {
            totalRewardsCount += plant.currentRewardCount;
        }

        if (totalRewardsCount <= 0)
            return;

        // plantIds and boosterCrafterTypes are paired by index: fruit tree to Lightning, pumpkin
        // to DynamiteAndLightning, watermelon to TwoBombs. Watermelon comes last, so the two
        // earlier crafts can already have lowered its count.
        var plantIds = new List<string>
        {
            PLANT_FRUIT_TREE,
            PLANT_PUMPKIN,
            PLANT_WATERMELON
        };
        var boosterCrafterTypes = new List<BoosterType>
        {
            BoosterType.Lightning,
            BoosterType.DynamiteAndLightning,
            BoosterType.TwoBombs
        };
        var totalRewards = new List<BaseReward>();

        for (int i = 0; i < plantIds.Count; i++)
        {
            var plant = GameController.Instance.MagicBox.GetPlantElementByName(plantIds[i]);
            if(plant != null && plant.Unlocked && plant.currentRewardCount > 0)
            {
                var reward = CraftBooster(boosterCrafterTypes[i], plant, plant.currentRewardCount);
                if (reward != null)
                    totalRewards.Add(reward);
            }
        }

        // The popup is queued on the garden event queue with high priority and receives the
        // crafted list only in its open callback.
        GameController.Instance.GardenSceneGameEventsQueue.Enqueue(
            new ShowPopupGameEvent<UICraftedBoostersPopUp>("CraftedBoosters",
            (window) =>
            {
                window.SetData(totalRewards);
                window.OpenWindow();
            }, GameEventsPriority.High));
    }

    /// <summary>
    /// Subtracts rewardCount from the given plant and returns a booster reward of that amount.
    /// Lightning and DynamiteAndLightning also subtract the same amount from the watermelon,
    /// floored at zero. Example: fruit tree 2, pumpkin 1 and watermelon 4 give Lightning 2 and
    /// DynamiteAndLightning 1, leaving the watermelon at 1, which then gives TwoBombs 1. Other
    /// booster types return null.
    /// </summary>
    private BaseReward CraftBooster(BoosterType boosterType, PlantElement plant, int rewardCount)
    {
        switch(boosterType)
        {
            case BoosterType.Lightning:
                {
                    var watermelon = GameController.Instance.MagicBox.GetPlantElementByName(PLANT_WATERMELON);
                    plant.currentRewardCount -= rewardCount;
                    watermelon.currentRewardCount = Mathf.Clamp(watermelon.currentRewardCount -= rewardCount, 0, int.MaxValue);
                    return BaseReward.CreateRewardByType(RewardType.BoosterLightning, rewardCount);
                }
            case BoosterType.DynamiteAndLightning:
                {
                    var watermelon = GameController.Instance.MagicBox.GetPlantElementByName(PLANT_WATERMELON);
                    plant.currentRewardCount -= rewardCount;
                    watermelon.currentRewardCount = Mathf.Clamp(watermelon.currentRewardCount -= rewardCount, 0, int.MaxValue);
                    return BaseReward.CreateRewardByType(RewardType.BoosterDynamiteAndLightning, rewardCount);
                }
            case BoosterType.TwoBombs:
                {
                    plant.currentRewardCount -= rewardCount;
                    return BaseReward.CreateRewardByType(RewardType.BoosterTwoBombs, rewardCount);
                }
        }
        return null;
    }

    public Plantation GetPlantationById(string id)
    {
        // SingleOrDefault returns null when no plantation has the id and throws if more than one
        // does.
        return _plantations.SingleOrDefault(x => x.id == id);
    }

    /// <summary>
    /// Полить цветок
    /// </summary>
    public void PourPlantation(PlantElement plant, Plantation plantation)
    {
        // Without reliable server time the lost-connection popup opens and nothing about the plant
        // changes.
        var creationTime = GameServer.Instance.GetServerTime();

        if (creationTime.status != GameServerTimerStatus.Reliable)
        {
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
                .OpenPopupActionRequireNetwork((x) => {  });
            return;
        }
        plant.lastPourTime = creationTime.value;
        plant.currentPourCount++;
        // Reaching pourCount switches straight to GetReward; otherwise the plant waits in
        // BetweenPour until the timer counted from the new lastPourTime runs out.
        plant.currentPourState = plant.currentPourCount >= plant.pourCount ?
            PlantElement.PlantPourStatus.GetReward : PlantElement.PlantPourStatus.BetweenPour;

        RefreshPlantationIcon(plant.currentPourState, plantation);

        if(MonoSingleton<AnalyticsController>.HasInstance)
            MonoSingleton<AnalyticsController>.Instance.OnPlantWatered(plant);

        UIMainController.Instance.GetWindow<UIMagicBoxWindow>("MagicBox").CloseWindow();

        StartQuestWhenPour(plant);

        // The controller is not a MonoBehaviour, so the growth coroutine runs on the plantation
        // component.
        plantation.StartCoroutine(ChangeGrowingState(plant, plantation));
    }

    /// <summary>
    /// Проверка количества поливов у цветка для определения его состояния роста
    /// </summary>
    /// <param name="plant"></param>
    /// <param name="plantation"></param>
    public void ChangeGrowingStateByPourCount(PlantElement plant, Plantation plantation)
    {
        // Maps the pour count onto growth stages. Example with pourStep 3 and pourCount 5: 0 gives
        // None, 1 and 2 give Start, 3 and 4 give Growing, and 5 or more gives Finishing.
        if (plant.currentPourCount == 0)
        {
            plantation.GrowingState = Plantation.PlantationGrowingState.None;
            ChangePlantsGrowingState(plant, plantation);
        }
        else if (plant.currentPourCount < plant.pourStep)
        {
            plantation.GrowingState = Plantation.PlantationGrowingState.Start;
            ChangePlantsGrowingState(plant, plantation);
        }
        else if (plant.currentPourCount < plant.pourCount)
        {
            plantation.GrowingState = Plantation.PlantationGrowingState.Growing;
            ChangePlantsGrowingState(plant, plantation);
        }
        else if (plant.currentPourCount >= plant.pourCount)
        {
            plantation.GrowingState = Plantation.PlantationGrowingState.Finishing;
            ChangePlantsGrowingState(plant, plantation);
        }
    }

    /// <summary>
    /// Устанавливает состояние роста цветка в соответствии с уровнем семян
    /// </summary>
    /// <param name="plant"></param>
    /// <param name="plantation"></param>
    public void ChangePlantsGrowingState(PlantElement plant, Plantation plantation)
    {
        var growingStateValue = (int)plantation.GrowingState;
        var plants = plantation.plants;
        // AddSeedToPlantation increments the seed level without a bound, so clamping it here keeps
        // CurrentSeedCount within plants.Length. The clamped value is written back to the plant.
        plant.currentSeedLevel = Mathf.Clamp(plant.currentSeedLevel, 0, plants.Length - 1);
        // None resets every plant. Any other stage is applied, shifted down by one, only to the
        // first CurrentSeedCount plants. Example: seed level 1 with Growing updates plants 0 and 1
        // with Growing's value minus one.
        if (growingStateValue == (int)Plantation.PlantationGrowingState.None)
        {
            for (int i = 0; i < plants.Length; i++)
            {
                plants[i].ChangeGrowingState(growingStateValue);
            }
        }
        else
        {                
            for (int i = 0; i < plant.CurrentSeedCount; i++)
            {
                plants[i].ChangeGrowingState(growingStateValue - 1);
            }
        }
    }

    /// <summary>
    /// Обработка флагов
    /// </summary>
    /// <param name="plant"></param>
    public void RecalculateTimer(PlantElement plant)
    {
        var serverTime = GameServer.Instance.GetServerTime().value;

        // Starts from BetweenPour and lets the later checks override it, so GetReward wins over
        // NeedWater.
        plant.currentPourState = PlantElement.PlantPourStatus.BetweenPour;

        // проверка на корректность времени на всякий случай
        if (plant.lastPourTime > serverTime)
        {
            plant.lastPourTime = serverTime;
        }

        // отводим элемент в удобное состояние
        if (plant.lastPourTime + plant.timeBetweenPour <= serverTime)
        {
            plant.currentPourState = PlantElement.PlantPourStatus.NeedWater;
        }

        // нужно для восстановления после выхода из игры, когда не успела получить награду
        if (plant.currentPourCount >= plant.pourCount)
        {
            plant.currentPourState = PlantElement.PlantPourStatus.GetReward;
        }
    }

    /// <summary>
    /// Получить награду для выбранного элемента
    /// </summary>
    /// <param name="plant"></param>
    public void TakeReward(PlantElement plant, Plantation plantation)
    {
        var creationTime = GameServer.Instance.GetServerTime();

        if (creationTime.status != GameServerTimerStatus.Reliable)
        {
            UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection")
                .OpenPopupActionRequireNetwork((x) => { });
            return;
        }
        
        UIGardenRewardWindow rewardWindow = UIMainController.Instance.GetWindow<UIGardenRewardWindow>("GardenRewardPopUp");

        // Coins scale with the seed count: rewardCount 10 at seed level 2 pays 10 * 3 = 30.
        var rewardAmount = plant.rewardCount * plant.CurrentSeedCount;
        var reward = BaseReward.CreateRewardByType(RewardType.Coins, rewardAmount);
        rewardWindow.SetData(reward);
        reward.ReceiveReward(false, false);

        var currentCoins = GameController.Instance.GetCoins() - reward.GetAmount();
        UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs { eventType = UIEventType.CoinsUpdated, NewValue = currentCoins });

        // The pour count is reset only in the popup callback, so until the popup closes the plant
        // keeps its GetReward state. RefreshPlantation then recomputes the state from the zero
        // count.
        rewardWindow.OpenPopup((x) =>
        {
            plant.currentPourCount = 0;
            RefreshPlantation(plantation);
            UIMainController.Instance.NotifyActiveWindows(new UIEventsPlantArgs { eventType = UIEventType.PlantIconUpdated, plantElement = plant });
            if(MonoSingleton<AnalyticsController>.HasInstance)
                MonoSingleton<AnalyticsController>.Instance.OnPlantGaveReward(reward);
        });
    }

    /// <summary>
    /// Обновить таймер для элемента
    /// </summary>
    /// <param name="plant"></param>
    public void UpdateTimer(PlantElement plant)
    {
        // Timers pause while a cutscene action runs, and only unlocked plants waiting in
        // BetweenPour are tracked.
        if (!MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.IsRunning)
            if (plant != null && plant.Unlocked && plant.currentPourState == PlantElement.PlantPourStatus.BetweenPour)
            {
                int remainingTime = GetRemainingTime(plant);

                // Converts the remaining time into watering progress, clamped to 0.05..1. Example:
                // timeBetweenPour 60 with 45 s left gives 1 - 0.75 = 0.25; with no time left it is
                // 1.
                var remainingTimeForNextPour = 1 - ((float)remainingTime / (float)plant.timeBetweenPour);
                remainingTimeForNextPour = Mathf.Clamp(remainingTimeForNextPour, 0.05f, 1f);
                plant.remainingTimeForNextPour = remainingTimeForNextPour;

                // At full progress the plantation is refreshed. When it is found,
                // RefreshPlantation runs RecalculateTimer, which moves the plant out of
                // BetweenPour so this branch stops being entered for it.
                if (Mathf.Approximately(remainingTimeForNextPour, 1))
                {
                    RefreshPlantation(GetPlantationById(plant.Id));

                    UIMainController.Instance.NotifyActiveWindows(new UIEventsPlantArgs { eventType = UIEventType.PlantIconUpdated, plantElement = plant });
                }
            }
    }

    /// <summary>
    /// Взять оставшиеся время для элемента
    /// </summary>
    /// <param name="plant"></param>
    /// <returns></returns>
    public int GetRemainingTime(PlantElement plant)
    {
        int serverTime;

        var creationTime = GameServer.Instance.GetServerTime();

        serverTime = creationTime.value;

        // Example: last pour at 100, wait 60 and server time 130 leave 30; any time past 160
        // returns 0.
        int remainingTime = (plant.lastPourTime + plant.timeBetweenPour) - serverTime;

        return remainingTime <= 0 ? 0 : remainingTime;
    }

    /// <summary>
    /// Открыть растение
    /// </summary>
    /// <param name="plant"></param>
    public void UnlockPlantation(PlantElement plant)
    {
        // Only sets the flag and reports it. RefreshPlantation skips plants until this flag is
        // set.
        if (plant == null) return;

        plant.Unlocked = true;
        if(MonoSingleton<AnalyticsController>.HasInstance)
            MonoSingleton<AnalyticsController>.Instance.OnPlantUnlocked(plant);
    }

    /// <summary>
    /// Обновляем иконку у конкретной плантации
    /// </summary>
    /// <param name="state">Состояние полива</param>
    public void RefreshPlantationIcon(PlantElement.PlantPourStatus state, Plantation plantation)
    {
        // BetweenPour removes the plantation's icon; NeedWater and GetReward add one carrying the
        // state.
        switch (state)
        {
            case PlantElement.PlantPourStatus.BetweenPour:
                PlantationIconsContainer.RemovePlantationIcon(plantation);
                break;
            case PlantElement.PlantPourStatus.NeedWater:
                PlantationIconsContainer.AddPlantationIcon(plantation, state);
                break;
            case PlantElement.PlantPourStatus.GetReward:
                PlantationIconsContainer.AddPlantationIcon(plantation, state);
                break;
        }
    }

    #endregion

    #endregion

    #region Private Fields

    private const string FINAL_SKIN_NAME = "final";
    private const string PLANT_FRUIT_TREE = "FruitTree";
    private const string PLANT_WATERMELON = "Watermelon";
    private const string PLANT_PUMPKIN = "Pumpkin";

    #endregion

    #region Private Methods

    /// <summary>
    /// Every Plantation component found in the scene by Init.
    /// </summary>
    private Plantation[] _plantations;
 
    /// <summary>
    /// Добавить семя растению
    /// </summary>
    public void AddSeedToPlantation(string plantName)
    {
        // The seed level is not bounded here; ChangePlantsGrowingState clamps it to the number of
        // plant visuals.
        var plant = GameController.Instance.MagicBox.GetPlantElementByName(plantName);
        if (plant != null)
        {
            plant.currentSeedLevel++;          
        }
    }

    /// <summary>
    /// Returns true as soon as any plant element is unlocked.
    /// </summary>
    public bool CheckIfOnePlantationActive()
    {
        foreach (var plant in GameController.Instance.MagicBox.GetAllPlantElements())
        {
            if (plant != null && plant.Unlocked)
            {
                return true;
            }
        }
        return false;
    }

    public UIPlantationIconsContainer PlantationIconsContainer
    {
        get
        {
            // Null when no UIMainController exists; otherwise the icon container of the GameUI
            // window.
            return UIMainController.HasInstance() ? UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").plantationIconsContainer : null;
        }
    }

    public void RefreshPlantations()
    {
        for (int i = 0; i < _plantations.Length; i++)
        {
            RefreshPlantation(_plantations[i]);
        }
    }

    /// <summary>
    /// Runs a special action keyed by the plant's questToStartId on one specific named character,
    /// if that character exists.
    /// </summary>
    public void StartQuestWhenPour(PlantElement plant)
    {
        var cutsceneSource = GameController.Instance.Characters.GetCharacterByName("Alice");
        if (cutsceneSource != null)
        {
            cutsceneSource.CharacterAI.RunRandomSpecialAction(plant.questToStartId);
        }
    }

    IEnumerator ChangeGrowingState(PlantElement plant, Plantation plantation)
    {
        var win = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        // Waits one second, then for any open cutscene to close, before updating the growth
        // visuals.
        yield return new WaitForSeconds(1f);
        while (win.IsCutSceneOpen) { yield return 0; }
            ChangeGrowingStateByPourCount(plant, plantation);
    }

    #endregion
}
