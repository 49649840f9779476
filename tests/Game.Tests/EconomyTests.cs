/*
 * Plays the economy from a fresh start per test: xUnit builds a new instance for every test, and
 * the constructor clears the store's init flag, starts the game and plays until the store is
 * ready. Tests tap HUD and window buttons by name, then check coins, hearts, boosters, rewards and
 * what the windows show. UnityPurchasing.Paid is a static switch turned on only inside try blocks
 * and off in finally, so a failing wait still turns it off. ComeBack and StartWithAHeldOffer
 * restart the game partway through a test from saved or server-held state.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
	// The economy's jobs, each from the start as the host plays it and through its input.
	public class EconomyTests : Started
	{
		public EconomyTests()
		{
			// Cleared first so PlayUntil waits for this start's store instead of ending at once on
			// a flag left true by an earlier start.
			IapController.IsInit = false;
			Start();
			PlayUntil(() => IapController.IsInit);
		}

		/// <summary>
		/// Both are read again on each access, so nothing is held from before a restart.
		/// </summary>
		private static GameController Game => GameController.Instance;

		private static ProgressData Progress => StorageController.Instance.Progress;

		[Fact]
		public void ACoinPackIsRefusedByTheUnpaidStoreAndGrantedAndTrackedOnceTheStoreIsPaid()
		{
			Tap("CoinsButton");
			Assert.True(Visible("BankPopup"));

			Tap("Product(Clone)");
			Play(30);
			// The unpaid store grants nothing and records no deposit.
			Assert.Equal(0, Game.GetCoins());
			Assert.False(StorageController.Instance.IAPHistory.IsDepositor());

			UnityPurchasing.Paid = true;
			try
			{
				Tap("Product(Clone)");
				PlayUntil(() => Game.GetCoins() == 1000);
			}
			finally
			{
				UnityPurchasing.Paid = false;
			}
			Assert.Equal(1, StorageController.Instance.IAPHistory.GetTotalDepositsCount());
			Assert.Equal("1000", GameObject.Find("CoinsButton/Count").GetComponent<TMPro.TMP_Text>().text);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void ALivesRefillIsBoughtInTheMoreLivesWindowAndSentToTheBankWithTooFewCoins()
		{
			Game.LoseMatch3Level();
			Tap("GameUI/HUD/Top/HeartsButton");
			Assert.True(Visible("GetMoreLives"));
			// The timer reads minutes and seconds: minutes 00 to 39, seconds 00 to 59.
			Assert.Matches("^[0-3][0-9]:[0-5][0-9]$", GameObject.Find("GetMoreLives/Timer").GetComponent<TMPro.TMP_Text>().text);

			Tap("GetMoreLives/Buy");
			// With too few coins the buy opens the bank and the lost heart stays lost, 4 hearts.
			Assert.True(Visible("BankPopup"));
			Assert.Equal(4, Game.GetHearts());

			Tap("BankPopup/Close");
			// Exactly one heart's price, so the next buy brings hearts from 4 to 5 and coins to 0.
			Game.AddCoins(ResourceManager.GetGameSettings().oneHeartPrice, true, false);
			Tap("GetMoreLives/Buy");
			Assert.Equal(5, Game.GetHearts());
			Assert.Equal(0, Game.GetCoins());
			Assert.False(Visible("GetMoreLives"));
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void TheRouletteSpinBoughtInTheSecretChestGivesTheRewardOfItsSector()
		{
			Progress.Match3Level = 5;
			UIMainController.Instance.NotifyActiveWindows(new UIEventsArgs { eventType = UIEventType.RouletteUpdated });
			Tap("ShopButton");
			Tap("Chest");
			Assert.True(Visible("Roulette"));

			UnityPurchasing.Paid = true;
			try
			{
				Tap("Buy");
				// Waits until the paid purchase has given roulette r1 a free spin.
				PlayUntil(() => Game.Roulette.IsFreeSpin(Game.Roulette.GetRouletteById("r1")));
			}
			finally
			{
				UnityPurchasing.Paid = false;
			}
			// Set before the bubble is tapped so the cheat decides the spin; the sector's reward
			// here is an hour of infinite lives.
			Game.Roulette.SetCheatCode("s2");
			Tap("Bubble1");
			PlayUntil(() => GameObject.Find("GetReward") != null);

			// One hour is 60 * 60 = 3600 seconds; the range allows up to 5 seconds used up by the
			// frames played since.
			Assert.InRange(Game.GetTimeLeftNotLoseHearts(), 60 * 60 - 5, 60 * 60);
			Assert.True(GameObject.Find("Reward/InfiniteLives").activeSelf);
			Assert.False(Game.CanSubstractHeart());
		}

		// The player comes back to the garden (a new start) the days given after the last daily bonus, past match-3 level 11
		// and the tutorials on the way.
		private void ComeBack(int days)
		{
			Progress.Match3Level = 11;
			Game.DailyChallenges.ChangeFUEStep(DailyChallengeSystem.FUEsStep.Done);
			// Moves the last bonus time back by days * 86400 seconds: ComeBack(2) moves it 172800
			// seconds back, ComeBack(0) leaves it.
			Progress.LastTimeUpdatedDailyBonus -= days * 24 * 3600;
			// Saved before Start so the restart begins from this progress.
			StorageController.Instance.SaveAll(false);
			Start();
		}

		[Fact]
		public void TheDailyBonusIsGivenAndShownOnceADay()
		{
			ComeBack(0);
			PlayUntil(() => Visible("DailyBonus"));
			Assert.Equal(50, Game.GetCoins());
			UIDailyBonusElement today = UIMainController.Instance.GetWindow<UIDailyBonusWindow>("DailyBonus").container.GetAllItems()["0"];
			Assert.Equal("50", today.rewardsRoot.GetComponentInChildren<UIRewardItem>().textElement.text);
			Assert.True(GameObject.Find("GameFUE/Objects/dc_daily_bonus(Clone)/Stage0").activeInHierarchy); // its tutorial, tapped through
			for (int stage = 0; stage < 4; stage++)
				Tap("GameFUE");
			Assert.False(Visible("GameFUE"));

			Tap("DailyBonus/Close");
			PlayUntil(() => !Visible("DailyBonus"));
			// The same day again: no second bonus, so coins stay 50 and the counter stays 1.
			ComeBack(0);
			Play(30);

			Assert.False(Visible("DailyBonus"));
			Assert.Equal(50, Game.GetCoins());
			Assert.Equal(1, Progress.DailyBonusCounter);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void TheDailyBonusGoesOnDayAfterDayAndBackToItsCircleStartAfterAMissedDay()
		{
			ComeBack(0);
			// A day later the counter goes to 2, and the second day's reward gives a hammer.
			ComeBack(1);
			Assert.Equal(2, Progress.DailyBonusCounter);
			Assert.Equal(1, Game.GetBoosterCount(BoosterType.Hammer));

			// Two days later a day is missed: the counter goes back to 1 and the first day's 50
			// coins come again, 50 + 50 = 100.
			ComeBack(2);

			Assert.Equal(1, Progress.DailyBonusCounter);
			Assert.Equal(100, Game.GetCoins());
		}

		[Fact]
		public void AMailReceivedIsCollectedFromItsNotification()
		{
			Game.MailSystem.AddMail("Welcome");
			Tap("MailTemplate(Clone)");
			Assert.True(Visible("MailWindow"));

			Tap("Continue");
			PlayUntil(() => !Visible("MailWindow"));

			Assert.Equal(100, Game.GetCoins());
			Assert.Empty(Game.MailSystem.GetMailIds());
			Assert.Null(GameObject.Find("MailTemplate(Clone)"));
		}

		[Fact]
		public void CoinsAndLivesAreSpentAndALifeComesBackWithTime()
		{
			// From 100 coins, 101 is refused and 60 spent, leaving 40; two hearts taken from 5
			// leave 3.
			Game.AddCoins(100);
			Assert.False(Game.TrySpendCoins(101));
			Assert.True(Game.TrySpendCoins(60));
			Assert.True(Game.TrySubstractHeart());
			Assert.True(Game.TrySubstractHeart());
			Assert.Equal(40, Game.GetCoins());
			Assert.Equal(3, Game.GetHearts());

			Play(2);
			Assert.Equal(3, Game.GetHearts());
			// One second in the past, so the next frames restore one heart, 3 to 4; the two frames
			// before it did not.
			Progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() - 1;
			Play(2);

			Assert.Equal(4, Game.GetHearts());
			Assert.Equal("4", GameObject.Find("HeartsButton/Count").GetComponent<TMPro.TMP_Text>().text);
		}

		[Fact]
		public void ARewardOfEachKindIsGivenAndShown()
		{
			// Two hearts are taken first so the refill shows as hearts going from 3 back to 5.
			Game.TrySubstractHeart();
			Game.TrySubstractHeart();
			foreach (RewardType type in new[] { RewardType.Coins, RewardType.BoosterHammer, RewardType.OneLiveRefill, RewardType.Keys })
				BaseReward.CreateRewardByType(type, 2).ReceiveReward();
			Play(2);
			Assert.Equal(2, Game.GetCoins());
			Assert.Equal(2, Game.GetBoosterCount(BoosterType.Hammer));
			Assert.Equal(5, Game.GetHearts());
			Assert.Equal(2, Game.GetStars());
			Assert.Equal("2", GameObject.Find("CoinsButton/Count").GetComponent<TMPro.TMP_Text>().text);
			Assert.Equal("5", GameObject.Find("HeartsButton/Count").GetComponent<TMPro.TMP_Text>().text);

			foreach (BaseReward reward in new BaseReward[] { new InfiniteLivesReward(30), new CustomizationReward("Fountain", "FountainGold"), new BuildingReward("Watermelon"), new AnimalReward("Cat") })
				reward.ReceiveReward();
			Play(2);
			// 30 minutes is 1800 seconds, with 5 seconds allowed for the frames played.
			Assert.InRange(Game.GetTimeLeftNotLoseHearts(), 30 * 60 - 5, 30 * 60);
			Assert.True(Game.Locations.GetBuildingByName("Fountain").SkinOptions["FountainGold"].Purchased);
			UIMagicBoxWindow magicBox = UIMainController.Instance.GetWindow<UIMagicBoxWindow>("MagicBox");
			PlayUntil(() => Visible("MagicBox") && magicBox.IsPetsTabOpened); // the pet and the plant shown unlocked in the magic box
			Assert.False(magicBox.petsContainer.GetAllItems()["Cat"].LockedSprite.activeSelf);
			Assert.False(magicBox.gardenContainer.GetAllItems()["Watermelon"].LockedSprite.activeSelf);
			Assert.True(GameObject.Find("Cat/CatDefault").activeInHierarchy); // and the pet in the garden
		}

		// The server holds the starter offer (in the garden and the bank), and the game starts again: the bank opens on it.
		private void StartWithAHeldOffer()
		{
			// The held offer lists the garden and the bank, 50 percent and a "$android" price of
			// 2.99; these show as the "50%" sale notification and the "2.99 USD" price.
			Backend.GameBackend.HoldOffer(Newtonsoft.Json.Linq.JObject.Parse(@"{ ""id"": ""starter"", ""type"": ""$"", ""asset"": ""StarterOffer"",
				""location"": ""GardenDefault, BankCoins"", ""percent"": 50, ""purchase"": ""one-time"", ""priority"": 1,
				""rewards"": [ { ""id"": ""Coins"", ""amount"": 3000 } ], ""previousProductKey"": { ""key"": ""coins_pack_2"" },
				""productKey"": { ""key"": ""offer_starter"", ""android"": ""offer_starter"", ""$android"": ""2.99"" } }"));
			// Cleared as in the constructor so the wait covers this restart's store.
			IapController.IsInit = false;
			Start();
			PlayUntil(() => IapController.IsInit && Visible("BankPopup"));
		}

		[Fact]
		public void AHeldOfferSeenInTheBankStaysOnTheHudsNotificationsAndOpensTheBankAgain()
		{
			StartWithAHeldOffer();
			Assert.Equal("Starter pack", GameObject.Find("NewBankOffer(Clone)/Title").GetComponent<TMPro.TMP_Text>().text);

			Tap("BankPopup/Close");
			Assert.False(Visible("BankPopup"));
			Assert.Equal("50%", GameObject.Find("Notifications/Layout/Sale/SaleNotification(Clone)/Percent").GetComponent<TMPro.TMP_Text>().text);

			Tap("SaleNotification(Clone)");
			Assert.True(Visible("BankPopup"));
			Assert.Equal(0, _exceptions);
		}

		// The server lists a coins offer in the bank too, beside the starter offer: the bank still opens on the starter offer.
		[Fact]
		public void ACoinsOfferOfTheServerInTheBankLeavesTheBanksOffersShown()
		{
			// Held before the starter offer, with a different priority; both are listed for
			// BankCoins.
			Backend.GameBackend.HoldOffer(Newtonsoft.Json.Linq.JObject.Parse(@"{ ""id"": ""hammers"", ""type"": ""coins"", ""asset"": ""StarterOffer"",
				""location"": ""BankCoins"", ""priority"": 2, ""previousPrice"": 200, ""price"": 100,
				""rewards"": [ { ""id"": ""BoosterHammer"", ""amount"": 3 } ] }"));
			StartWithAHeldOffer();

			Assert.Equal("Starter pack", GameObject.Find("NewBankOffer(Clone)/Title").GetComponent<TMPro.TMP_Text>().text);
			Assert.Equal(0, _exceptions);
		}

		[Fact]
		public void ASpecialOfferOfTheServerIsShownInTheBankAndTaken()
		{
			StartWithAHeldOffer();
			Assert.Equal("4.99 USD", GameObject.Find("NewBankOffer(Clone)/OldPrice").GetComponent<TMPro.TMP_Text>().text);
			Assert.Equal("2.99 USD", GameObject.Find("NewBankOffer(Clone)/Buy/Price").GetComponent<TMPro.TMP_Text>().text);

			UnityPurchasing.Paid = true;
			try
			{
				Tap("NewBankOffer(Clone)/Buy");
				PlayUntil(() => Game.GetCoins() == 3000);
			}
			finally
			{
				UnityPurchasing.Paid = false;
			}
			// Once bought, the offer's card is gone from the bank.
			Assert.Null(GameObject.Find("NewBankOffer(Clone)"));
		}

		[Fact]
		public void AShopElementIsBoughtWithCoinsOnceConfirmedAndWithoutThemTheBankOpens()
		{
			PlayUntil(() =>
			{
				// The tap is repeated on each check until the journal shows.
				Program.Run("tap GameUI/HUD/JournalButton");
				return Visible("Journal");
			});
			for (int stage = 0; stage < 3; stage++) // the shop's tutorial, which opens the shop tab
				Tap("GameFUE");
			const string element = "Journal/Shop/ShopElement(Clone)/Coins";
			Tap(element);
			Assert.True(Visible("BankPopup"));
			Tap("BankPopup/Close");

			// With 150 coins the confirmed buy leaves 50, so the element cost 100; before this,
			// with too few coins, the tap opened the bank.
			Game.AddCoins(150);
			Tap(element);
			Assert.True(Visible("ConfirmPurchasePopUp"));
			Tap("ConfirmPurchasePopUp/Confirm");

			Assert.False(Visible("ConfirmPurchasePopUp"));
			Assert.Equal(50, Game.GetCoins());
			Assert.True(Game.MagicBox.GetShopElementByName("FountainGold").Unlocked);
			Assert.True(Game.Locations.GetBuildingByName("Fountain").SkinOptions["FountainGold"].Purchased);
		}
	}
}
