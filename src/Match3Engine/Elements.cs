namespace Match3Engine
{
    /// <summary>
    /// Chip ids: the six plain berries (0-5, the Berry_Pools index), the nut (6), the juice (8)
    /// and the bombs, numbered by radius from 33 as GsChipType numbers Bomb_R0.
    /// </summary>
    public enum Elements
    {
        Apple = 0,
        Orange = 1,
        Wutermelon = 2,
        Plum = 3,
        Cherry = 4,
        Banana = 5,
        Nut = 6,
        Juice = 8,
        HBomb = 33,
        VBomb = 34,
        ChaoticBomb = 35,
        DecreaseTimerBomb = 36,
        SupernovaBomb = 37
    }
}
