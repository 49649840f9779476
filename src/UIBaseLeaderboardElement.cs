/*
 * Base for leaderboard rows; both virtual methods do nothing unless a subclass overrides them.
 */
using M3Tournaments;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIBaseLeaderboardElement : MonoBehaviour
{
	public virtual void SetUIItemData(M3TournamentLeaderboardDTO itemDTO, M3Tournament m3t = null) { }
	public virtual void ClearUIItemData() { }
}
