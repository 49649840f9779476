/*
 * The level and coins of one saves copy, shown side by side when local and server saves differ.
 */
public class SavesMainData
{
	public int level;
	public int coins;
}
