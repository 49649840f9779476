/*
 * Chip kinds with explicit, non-contiguous values; the four bomb entries run consecutively.
 */
namespace Match3Engine
{
	public enum GsChipType
	{
		Acorn = 6,
		Juice = 7,
		Cap = 8,
		Firework = 11,
		ColorBlock = 14,
		Ladybug = 16,
		Bomb_R0 = 33,
		Bomb_R1 = 34,
		Bomb_R2 = 35,
		Bomb_R3 = 36,
		Rainbow = 37,
	}
}
