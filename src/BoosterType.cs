/// <summary>
/// The boosters a player holds and spends on the match-3 field. Saves store them by name (V1) and
/// by number (V3), so new members go at the end: the first eight are the ones the V1 save writes.
/// </summary>
public enum BoosterType
{
    Lightning,
    Hammer,
    Bomb,
    Dynamite,
    Warhead,
    TwoBombs,
    DynamiteAndLightning,
    Swap,
    DepthBomb,
    MegaBomb,
    DoubleBombs
}
