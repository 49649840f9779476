/*
 * Shows the coin reward for updating the game, and on claim adds those coins, clears the progress
 * flag that offers the reward and closes the window.
 */
using TMPro;
using UnityEngine;

public class UIGameUpdatedPopUp : UIBaseWindow {

	public TextMeshProUGUI rewardCoins;

	public override void OpenWindow() {
		base.OpenWindow();
		rewardCoins.text = ResourceManager.GetGameSettings().rewardForUpdateGame.ToString();

	}

	public void GetRewardForUpdateGame(){
		int coins = ResourceManager.GetGameSettings().rewardForUpdateGame;
		MonoSingleton<GameController>.Instance.AddCoins(coins);
		MonoSingleton<GameController>.Instance.GetProgress().GetRewardForUpdate = false;
		CloseWindow();

		// A zero-coin claim still clears the flag but sends no analytics event.
		if (MonoSingleton<AnalyticsController>.HasInstance && coins > 0) {
			MonoSingleton<AnalyticsController>.Instance.TrackCoinsEarned(coins, "RewardForUpdate", "RewardForUpdate");
		}
	}
}
