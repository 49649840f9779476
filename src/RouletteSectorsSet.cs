using System;

/// <summary>
/// The sectors a roulette offers for one spin number; Roulette picks the set by how many spins
/// have been used.
/// </summary>
[Serializable]
public class RouletteSectorsSet
{
	public RouletteSectorData[] sectors;
}
