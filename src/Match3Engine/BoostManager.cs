/*
 * What the boosters and bomb pairs do to the field: the hammer crushes what stands in one slot (and is spent),
 * and two bombs swapped together blow up with a map one ring wider than both radii together.
 */
namespace Match3Engine
{
    public static class BoostManager
    {
        /// <summary>
        /// The one-entry map { -1, -1 } that stands for "the whole field".
        /// </summary>
        public static readonly int[,] WholeFieldMap = { { -1, -1 } };

        public static void ApplyHammerBoost(Slot slot)
        {
            if (slot == null)
                return;
            if (slot.GetBlock())
            {
                slot.GetBlock().TryCrush(true);
            }
            else
            {
                Chip chip = slot.GetChip();
                if (chip == null || chip.destroing)
                    return;
                chip.DestroyChip();
            }
            // Spent as the swap booster is: taken from the player's boosters and deselected.
            if (MonoSingleton<GameController>.Instance.UseBooster(BoosterType.Hammer))
                SessionAssistant.logic.AnalyticsCollector.OnUseBooster(BoosterType.Hammer);
            MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
            MonoSingleton<HUDController>.Instance.RefreshBoosterButtons();
        }

        /// <summary>
        /// The blast map of two bombs matched together: radius a + b + 1, or the whole field
        /// (WholeFieldMap) when that is wider than the largest map.
        /// </summary>
        public static int[,] GetExplosionMapForBomb(Bomb a, Bomb b)
        {
            if (a == null || b == null)
                return null;
            int radius = a.Radius + b.Radius + 1;
            if (radius >= Bomb.explosionMap.Length)
                return WholeFieldMap;
            return Bomb.explosionMap[radius];
        }
    }
}
