using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The settings asset of all roulettes, and the match-3 level from which roulettes are enabled.
/// </summary>
[CreateAssetMenu(fileName = "RouletteSettings", menuName = "Scriptable Objects/Roulette Settings")]
public class RouletteSettingsAsset : ScriptableObject
{
	public int minMatch3Level;
	public List<RouletteSettings> list = new List<RouletteSettings>();
}
