/*
 * Builds the fixed list of first-time hint entries, each made of a name, optional parameters, a
 * condition read against the saved game, and a post action that writes to the saved game. The list
 * comes from an iterator, so each entry and its delegates are created only as the caller
 * enumerates. Most conditions test a saved progress flag first and then live game state. The
 * matching post action adds the flag that the check received as its second flag argument. Every
 * entry uses FUELocations.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;

public class FUEConditionsLoader
{
	/// <summary>
	/// Names must be unique across the sequence, because the controller adds each entry to a
	/// dictionary keyed by name, and a repeat would throw.
	/// </summary>
	public IEnumerable<FUEConditions> LoadFUEConditions()
	{
		// The parameters carry the plant name for the hint window. The condition below looks up
		// the same literal, so the two must change together.
		DCFUEParams fueParams = new DCFUEParams
		{
			PlantationName = "Watermelon"
		};
		yield return new FUEConditions("dc_plant", fueParams, delegate(SavesData x)
		{
			// The flag check comes first, so the lookups into live game objects run only while the
			// flag test passes.
			if (!x.DailyChallengesBlock.CheckFUEPlantFlags(DailyChallengeSystem.FUEsPlantStep.None, DailyChallengeSystem.FUEsPlantStep.DCPlant))
			{
				return false;
			}
			PlantElement plantElementByName = MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName("Watermelon");
			// Passes only when a Watermelon plant exists and its pour state is GetReward. A
			// missing plant gives false.
			return (plantElementByName != null && plantElementByName.currentPourState == PlantElement.PlantPourStatus.GetReward) ? true : false;
		}, delegate(SavesData x)
		{
			x.DailyChallengesBlock.AddFUEPlantFlag(DailyChallengeSystem.FUEsPlantStep.DCPlant);
		}, FUELocations.None);
		yield return new FUEConditions("dc_shop", null, delegate(SavesData x)
		{
			if (!x.MagicBoxBlock.CheckFUEShopFlags(MagicBoxBlock.FUEsShopStep.None, MagicBoxBlock.FUEsShopStep.FirstEnable))
			{
				return false;
			}
			// True when at least one shop element is both visible in the player's shop and
			// buyable. An empty shop gives false.
			return MonoSingleton<GameController>.Instance.MagicBox.GetAllShopElements().Any((ShopElement n) => n.visibleInMyShop && n.canBuy);
		}, delegate(SavesData x)
		{
			x.MagicBoxBlock.AddFUEShopFlag(MagicBoxBlock.FUEsShopStep.FirstEnable);
		}, FUELocations.None);
		yield return new FUEConditions("dc_shop_step3", null, delegate(SavesData x)
		{
			// Passes FirstEnable, the flag dc_shop records, where dc_shop passes None. This chains
			// the step after dc_shop, and its own post action records BuyElement.
			if (!x.MagicBoxBlock.CheckFUEShopFlags(MagicBoxBlock.FUEsShopStep.FirstEnable, MagicBoxBlock.FUEsShopStep.BuyElement))
			{
				return false;
			}
			// Needs at least one unlocked item in the saved shop list.
			return x.MagicBoxBlock.MyShop.Any((MyShopSaveItem n) => n.Unlocked);
		}, delegate(SavesData x)
		{
			x.MagicBoxBlock.AddFUEShopFlag(MagicBoxBlock.FUEsShopStep.BuyElement);
		}, FUELocations.None);
		yield return new FUEConditions("dc_levelStar", null, delegate(SavesData x)
		{
			if (!FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.FirstEnableStar))
			{
				return false;
			}
			int level = MonoSingleton<GameController>.Instance.GetMatch3Level();
			// Reads the complexity of the current match-3 level, and any nonzero value passes.
			return (Match3Engine.LevelLoadController.GetLevelСomplexity(level) != 0) ? true : false;
		}, delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.FirstEnableStar);
		}, FUELocations.None);
		yield return new FUEConditions("dc_quest_by_coins", null, delegate(SavesData x)
		{
			if (!FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.FirstEnableCoin))
			{
				return false;
			}
			List<Quest> availableQuests = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay()
				.GetAvailableQuests();
			// Needs a quest available today that cannot be passed by frendies yet can be bought.
			// The next entry tests the opposite frendies case.
			return availableQuests.Any((Quest n) => !n.CanPassQuestByFrendies() && n.CanBuy);
		}, delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.FirstEnableCoin);
		}, FUELocations.None);
		yield return new FUEConditions("dc_quest_by_frendies", null, delegate(SavesData x)
		{
			if (!FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.FirstEnableFrendies))
			{
				return false;
			}
			List<Quest> availableQuests = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay()
				.GetAvailableQuests();
			return availableQuests.Any((Quest n) => n.CanPassQuestByFrendies());
		}, delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.FirstEnableFrendies);
		}, FUELocations.None);
		// There is no live-state check here, so whether this shows depends on the saved flag and
		// on when the controller asks for it by name.
		yield return new FUEConditions("dc_frendies", null, (SavesData x) => FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.FrendiesPart1), delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.FrendiesPart1);
		}, FUELocations.None);
		// Passes FrendiesPart1, the flag dc_frendies records, as its first flag, which ties part 2
		// to part 1.
		yield return new FUEConditions("dc_frendies_part2", null, (SavesData x) => FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.FrendiesPart1, ProgressData.FUEFlags.FrendiesPart2), delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.FrendiesPart2);
		}, FUELocations.None);
		RouletteFUEParams fueParams2 = new RouletteFUEParams
		{
			RouletteId = "r1"
		};
		// The post action saves nothing. The condition itself stops the hint once SpinsUsed for r1
		// is above zero.
		yield return new FUEConditions("roulette_spin", fueParams2, delegate(SavesData x)
		{
			// Returns false at the first unmet check, in this order: roulette enabled, r1 found,
			// its gift available, no spins used, then the purchase controller present and
			// initialized.
			if (!MonoSingleton<GameController>.Instance.Roulette.IsRouletteEnabled())
			{
				return false;
			}
			Roulette rouletteById = MonoSingleton<GameController>.Instance.Roulette.GetRouletteById("r1");
			if (rouletteById == null)
			{
				return false;
			}
			if (!MonoSingleton<GameController>.Instance.Roulette.IsGiftAvailable(rouletteById))
			{
				return false;
			}
			if (x.Roulette.SpinsUsed("r1") > 0)
			{
				return false;
			}
			return (MonoSingleton<IapController>.HasInstance && MonoSingleton<IapController>.Instance.IsInitialized()) ? true : false;
		}, delegate
		{
		}, FUELocations.None);
		yield return new FUEConditions("infinite_lives", null, (SavesData x) => FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.InfiniteLives), delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.InfiniteLives);
		}, FUELocations.None);
		yield return new FUEConditions("dc_daily_bonus", null, (SavesData x) => FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.DailyBonus), delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.DailyBonus);
		}, FUELocations.None);
		yield return new FUEConditions("dc_out_of_moves", null, (SavesData x) => FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.OutOfMoves), delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.OutOfMoves);
		}, FUELocations.None);
		yield return new FUEConditions("dc_level_completed", null, (SavesData x) => FueUtils.CheckFUEFlags(x.Progress.FUE, ProgressData.FUEFlags.None, ProgressData.FUEFlags.CompletedLevelWindow), delegate(SavesData x)
		{
			x.Progress.AddFUEFlags(ProgressData.FUEFlags.CompletedLevelWindow);
		}, FUELocations.None);
	}
}
