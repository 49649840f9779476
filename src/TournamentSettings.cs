/*
 * Asset created from the Unity asset menu that holds tournament switches, thresholds such as a
 * minimum match-3 level of 30, and a reward.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "TournamentSettings", menuName = "Scriptable Objects/Torunaments/Tournament Settings")]
public class TournamentSettings : ScriptableObject
{
	public bool disableTournaments;

	public bool useFakeTournamentServer;
	public bool tournamentLevelsSeq;
	public int minM3LevelForTournaments = 30;
	public int minValueToShowLB = 50;
	public int hourToShowIcon = 2;

	public M3TournamentReward fueReward;

}
