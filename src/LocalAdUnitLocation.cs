/*
 * One placement's inspector settings; cap 0 means unlimited views.
 */
using System;

[Serializable]
public class LocalAdUnitLocation
{
	public RewardData reward;
	public int cap;
	public int time;
}
