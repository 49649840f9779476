using UnityEngine;

/// <summary>
/// Конкретный цветок
/// </summary>
public class PlantElement : BaseLockedObject
{
    /// <summary>
    /// Время последнего полива
    /// </summary>
    public int lastPourTime;
    /// <summary>
    /// Текущее количество поливов
    /// </summary>
    public int currentPourCount;
    /// <summary>
    /// Текущий семя для открытия новой стадии
    /// </summary>
    public int currentSeedLevel;
    /// <summary>
    /// Осталось наград, которые можно создать
    /// </summary>
    public int currentRewardCount;

    /// <summary>
    /// Сколько раз нам нужно полить цветок для получения награды
    /// </summary>
    public int pourCount;
    /// <summary>
    /// До какого состояния нам нужно полить цветок, чтобы начать произрастание
    /// </summary>
    public int pourStep;
    /// <summary>
    /// Сколько нам нужно ждать между поливами
    /// </summary>
    public int timeBetweenPour;
    /// <summary>
    /// Награда за выполнение
    /// </summary>
    public int rewardCount;
    public string questToStartId;
    public float remainingTimeForNextPour;

    public GardenRewardType rewardType;
    
    public PlantPourStatus currentPourState;

    /// <summary>
    /// Количество семян
    /// </summary>
    public int CurrentSeedCount
    {
        get
        {
            return currentSeedLevel + 1;
        }
    }
    
    public int PourCountRemains
    {
        get
        {
            return pourCount - currentPourCount;
        }
    }

    /// <summary>
    /// Перечисление состояний полива для анимации над плантацией
    /// </summary>
    public enum PlantPourStatus
    {
        BetweenPour,
        NeedWater,
        GetReward
    }

}
