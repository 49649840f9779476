using System;

/// <summary>
/// Settings of one roulette: its id, the names of its animation settings and info assets, the
/// free spins given as a gift, and its sector sets (the first for the first spin, the last for
/// every spin after the others).
/// </summary>
[Serializable]
public class RouletteSettings
{
	public string id;
	public string asset;
	public string info;
	public int giftSpins;
	public RouletteSectorsSet[] sectorsSets;
}
