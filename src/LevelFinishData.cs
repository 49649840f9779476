/// <summary>
/// Holds the results of a finished level: the level number, three bonus counts, coins, tPoints and
/// whether the level was timed are fixed by the constructor, while oldCoins and oldStars stay
/// writable and start at zero.
/// </summary>
public struct LevelFinishData {
    public readonly int levelNum;
    public readonly int bonus1count;
    public readonly int bonus2count;
    public readonly int bonus3count;
    public readonly int coins;
    public readonly int tPoints;
    public readonly bool timerLevel;
    public int oldCoins;
    public int oldStars;

    public LevelFinishData(int pLevelNum, int pBonus1Count, int pBonus2Count, int pBonus3Count, int pCoins, bool pTimerLevel, int ptPoints) {
        levelNum = pLevelNum;
        bonus1count = pBonus1Count;
        bonus2count = pBonus2Count;
        bonus3count = pBonus3Count;
        tPoints = ptPoints;
        coins = pCoins;
        timerLevel = pTimerLevel;
        oldCoins = 0;
        oldStars = 0;
    }
}
