/*
 * Starts the game and works its debug components the way a developer would, through Program.Run
 * input lines. These lines add a component, type text, press a named GUI button, send a key, call
 * a method or tap an object. Each test then checks the game state the tool changed, the logged
 * lines or, through reflection, a tool's private status text. Several tests also require that no
 * exceptions were counted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	// The debug components as a developer uses them on the started game, through the host's input lines.
	public class DebugToolsTests : Started
	{
		// What the game logged, the texts alone.
		private List<string> _logs
		{
			// Drops everything up to and including the first space of each line, so "a b c" reads
			// "b c"; a line without a space stays whole because IndexOf gives -1.
			get { return _log.ConvertAll(x => x.Substring(x.IndexOf(' ') + 1)); }
		}

		[Fact]
		public void LevelCheatSetsTheLevelToANumberAndRefusesText()
		{
			Start();
			Program.Run("add CheatTool");
			// status is private, so it is read by reflection; the string must match the field's
			// name.
			FieldInfo status = typeof(CheatTool).GetField("status", BindingFlags.Instance | BindingFlags.NonPublic);
			var tool = Object.FindObjectOfType<CheatTool>();

			Program.Run("type 3");
			Program.Run("gui Change");
			Assert.Equal("OK !", status.GetValue(tool));
			Assert.Equal(3, GameController.Instance.GetMatch3Level());

			Program.Run("type a");
			Program.Run("gui Change");
			// The refused text leaves the level at the 3 set above.
			Assert.Equal("NOT A NUMBER !", status.GetValue(tool));
			Assert.Equal(3, GameController.Instance.GetMatch3Level());
		}

		// The developer panel in the settings window: switched off by the shipped settings, working in DebugMode.
		[Fact]
		public void ThePanelShowsInDebugModeAndAddsCoinsAndSetsTheLevel()
		{
			Start();
			Tap("GameUI/HUD/Top/SettingsButton");
			Assert.False(Shown("Settings/GameSpeedControl"));

			Start(debugMode: true);
			Tap("GameUI/HUD/Top/SettingsButton");
			int coins = GameController.Instance.GetCoins();
			Program.Run("text GameSpeedControl/Coins/Input 500");
			Tap("GameSpeedControl/Coins/Apply");
			Program.Run("text GameSpeedControl/Level/Input 3");
			Tap("GameSpeedControl/Level/Apply");

			// The 500 typed into the coins input is added to the coins read just before applying.
			Assert.Equal(coins + 500, GameController.Instance.GetCoins());
			Assert.Equal(3, GameController.Instance.GetMatch3Level());
			Assert.Equal(string.Empty, GameObject.Find("GameSpeedControl/Coins/Input").GetComponent<TMPro.TMP_InputField>().text);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void ServerTestStartsAGameAndLogsInWithFacebook()
		{
			Start();
			Program.Run("add TestNewServer");
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, Object.FindObjectOfType<TestNewServer>().deviceId);

			Program.Run("gui Start game");
			Program.Run("gui Start with FB");
			// Plays on until the stripped log holds the login line.
			PlayUntil(() => _logs.Contains("OnFBLogin: True"));

			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void SaveTestsLogTheSavesTextAndMessagePackOnTheirKeys()
		{
			Start();
			SavesData saves = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
			Program.Run("add TestSave");
			// Clearing the log after adding the component makes the indexes below count from the
			// first key press.
			_log.Clear();

			foreach (string key in new[] { "K", "L", "J", "H" })
				Program.Run("key " + key);

			// Each key: "[Input] key K", the text form, then the MessagePack byte count and its Base64.
			Assert.Equal(12, _logs.Count);
			// Key number n (from 0) writes its text form at 3n+1 and its byte count at 3n+2: K at
			// 1 and 2, L at 4 and 5, J at 7 and 8, H at 10 and 11.
			Assert.Contains("\"Coins\":" + saves.Progress.Coins, _logs[1]);
			Assert.Contains("\"Progress\":null", _logs[4]);
			Assert.Contains("\"name\":\"" + saves.QuestsBlock[0].Name + "\"", _logs[7]);
			Assert.Contains("\"endtime\":1,\"durationtotal\":2", _logs[10]);
			foreach (int i in new[] { 2, 5, 8, 11 })
			{
				string[] countAndBytes = _logs[i].Split(' ');
				// Each count line is the count, a space and the Base64, and the count must equal
				// the decoded byte length.
				Assert.Equal(int.Parse(countAndBytes[0]), Convert.FromBase64String(countAndBytes[1]).Length);
			}
		}

		[Fact]
		public void Match3TestCompletesALevelAndFailsOne()
		{
			Start();
			GameController game = GameController.Instance;
			int level = game.GetMatch3Level(), coins = game.GetCoins(), hearts = game.GetHearts();
			Program.Run("add TestMatch3Progres");

			Program.Run("call TestMatch3Progres CompleteLevelMatch3");

			Assert.Equal(level + 1, game.GetMatch3Level());
			Assert.Equal(coins + 50, game.GetCoins());
			Assert.Equal("GardenScene", SceneManager.GetActiveScene().name);

			Program.Run("add TestMatch3Progres");
			Program.Run("call TestMatch3Progres FailLevelMatch3");

			Assert.Equal(hearts - 1, game.GetHearts());
			// After the failed level exactly one UIMainController is left.
			Assert.Single(Object.FindObjectsOfType<UIMainController>());
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void RewardPopupTestAddsAMailAndShowsItsPopupWhichClaimsIt()
		{
			Start();
			int coins = GameController.Instance.GetCoins();
			Program.Run("add TestRewardPopup");

			Program.Run("call TestRewardPopup TestAddMail Welcome");
			Assert.Contains("Welcome", GameController.Instance.MailSystem.GetMailIds());

			Program.Run("call TestRewardPopup Test Welcome");
			Assert.True(Visible("MailWindow"));

			Program.Run("tap GameUI/Popups/MailWindow/Continue");
			Play(60);
			Assert.DoesNotContain("Welcome", GameController.Instance.MailSystem.GetMailIds());
			Assert.Equal(coins + 100, GameController.Instance.GetCoins());
		}

		[Fact]
		public void RouletteCheatSteersTheSpinToTheSectorItNames()
		{
			Start();
			RouletteController roulettes = GameController.Instance.Roulette;
			Roulette roulette = roulettes.GetRoulettes().First();
			// With the cheat "S2" each of the three spins below lands on sector index 2; a free
			// spin is added before each spin.
			roulettes.SetCheatCode("S2");

			for (int i = 0; i < 3; i++)
			{
				roulettes.AddFreeSpin(roulette.Id);
				RouletteSector sector;
				Assert.True(roulettes.Spin(roulette, out sector));
				Assert.Equal(2, sector.Index);
			}

			// An item of the roulette's items: the sector whose reward names it, and the pet it gives.
			roulettes.SetCheatCode("i0");
			roulettes.AddFreeSpin(roulette.Id);
			RouletteSector itemSector;
			Assert.True(roulettes.Spin(roulette, out itemSector));
			Assert.Equal("PetCat", itemSector.GetRewardList().GetRewardByType<RouletteItemReward>().ItemId);
			Assert.NotNull(GameController.Instance.Characters.GetCharacterByName("Cat"));
			Play(2);
			Assert.StartsWith("CatTo", GameObject.Find("Cat").GetComponent<MainCharacterAI>().currentActionName); // the cat walks its idle
		}
	}
}
