/// <summary>
/// Chip ids as the collect goals and chips carry them (CollectingProgressData.id, Chip.id):
/// 0–5 are the berry colours, then the special pieces at their fixed ids.
/// </summary>
public enum ChipType
{
    Cherry = 0,
    Apple = 1,
    Bilberry = 2,
    Lemon = 3,
    Grape = 4,
    Raspberry = 5,
    Nut = 6,
    Jam = 8,
    PhotoFrag = 11,
    Ground = 12,
    Ladybug = 13,
    Lizard = 15,
    ColorBlock = 17
}
