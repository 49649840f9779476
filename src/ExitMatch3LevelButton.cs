/*
 * Button handler that asks the game controller to quit the match-3 level.
 */
using UnityEngine;

public class ExitMatch3LevelButton : MonoBehaviour
{
	public void ExitLevel()
	{
		GameController.Instance.QuitMatch3Level();
	}
}
