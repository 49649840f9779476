/*
 * A ScriptableObject of tuning values edited in the Unity inspector: lives, boosters, prompts,
 * fail deals, speed-up prices, feature switches and seasonal skins. The booster helpers scan
 * boosterSettings in order and use the first entry with a matching type, so a duplicate type is
 * hidden by the earlier one. GetSpeedUpPrice likewise returns the first tier whose threshold is
 * reached, so array order is part of the data. GetCurrentTematicSkinName returns the first
 * seasonal skin whose window in the current year covers the present time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameSettings : ScriptableObject
{
	/// <summary>
	/// A seasonal skin window: a start day and month placed in the current year, plus a duration
	/// that is added to the start's Unix time, in the same unit DateTimeUtils uses.
	/// </summary>
	[System.Serializable]
	public struct TematicGameSkin
	{
		public string skinName;
		public int StartSkinDay;
		public int StartSkinMonth;
		public int TematicGameSkinDuration;
	}

	public int maxHearts; //Макс. количество жизней
	public int playableLevelsLimit;
	public int oneHeartPrice; //Стоимость покупки одной жизни
	public int BuyQuestPrice; //стоимость покупки квеста
	public int heartRecoveryTime; //Время в секундах за которое будет восстребливаться одна жизнь

	public int maxHeartRecoveryTime;
	
	public int inviteFriendsMinLevel;
	public int levels_between_invite_friends;
	public int max_display_attempts_invite_friends;
	
	public int facebook_login_reward_coins;
	public int facebook_reminder_min_level;
	public int levels_between_facebook_reminder;
	public int max_display_attempts_facebook_reminder;
	public int facebook_reminder_button_lifetime;

	public int rate_us_min_level;
	public int rate_us_levels_between;
	public int rate_us_max_attempts;

	public int follow_us_min_level;
	public int follow_us_levels_between;
	public int follow_us_max_attempts;
	public int follow_us_reward_value;

	public string frendiesShowCondition = "Event1Q16";

	public int minMatch3LForDailyBonus = 11;

	public int[] rewardDays;

	[System.Serializable]
	public struct BoosterSettings
	{
		public BoosterType type;
		public int coins;
		public int minMatch3Level; //Уровень с которого доступен данный уровень (только для докупки в магазине)
		public bool autoReward;
	}
	public BoosterSettings[] boosterSettings;

	public int boosterRewardAmount;

	[System.Serializable]
	public struct DealForFail
	{
		public int PackageIndex;
		public int BombsCount;
		public int DynamiteCount;
		public int WarheadsCount;
		public int LightningCount;
		public int HammerCount;
		public int price;
		public float time;
		public int moves;
	}
	public DealForFail[] failDeals;

	public int lostLizardDealPrice;

	[System.Serializable]
	public struct SpeedUpPrice
	{		
		public int timeLeft;
		public int priceValue;
	}
	public SpeedUpPrice[] speedUpPrices;

	public string BundlesPostfixSD;
	public string BundlesPostfixHD;

	public int magicBoxMinLevel;

	/// <summary>
	/// Both fix lists are read only through GetProgressFixes and GetPersistantProgressFixes, which
	/// return them as enumerables.
	/// </summary>
	[SerializeField] private List<string> _progressFixes;

	[SerializeField] private List<string> _persistantProgressFixes;
	[SerializeField] private int _keysOnStart;

	public int KeysOnStart
	{
		get { return _keysOnStart; }
	}

	public string GetCurrentTematicSkinName()
	{
	    if (TematicGameSkins.Count == 0)
	    {
            return string.Empty;
	    }
        foreach (var tematicGameSkin in TematicGameSkins)
        {
	        // A zero month or day marks an entry as unset and skips it; a month of 0 would also
	        // make DaysInMonth throw.
	        if (tematicGameSkin.StartSkinMonth == 0 || tematicGameSkin.StartSkinDay == 0)
	        {
	            continue;
	        }
	        // The day is clamped to this year's month length, so day 31 in February becomes 28 or
	        // 29 instead of making the DateTime constructor throw.
	        var startSkinDay = Math.Min(tematicGameSkin.StartSkinDay, DateTime.DaysInMonth(DateTime.Now.Year, tematicGameSkin.StartSkinMonth));
	        var startTamematicSkinDateUnix = DateTimeUtils.DateTimeToUnixTime(new DateTime(DateTime.Now.Year, tematicGameSkin.StartSkinMonth, startSkinDay));
            var currTime = DateTimeUtils.GetCurrentTime();
            // Both ends are inclusive: a start of 1000 with duration 500 matches current times
            // from 1000 through 1500.
            if (startTamematicSkinDateUnix <= currTime
                && startTamematicSkinDateUnix + tematicGameSkin.TematicGameSkinDuration >= currTime)
	        {
	            return tematicGameSkin.skinName;
	        }
        }

	    return string.Empty;
    }

	public bool activateLocalBonusSystem;
	public bool activatePassSystem;
	public bool activateAnimalsSystem;

	[Header("Environment Interaction")]
	[Tooltip("Вероятность взаимодействия с окружающей средой(билдинги)")]
	[Range(0, 100)]
	public int perForInteract;
	[Tooltip("Время(в сек) после которого можно будет взаимодействовать со следующим объектом окружающей среды")]
	[Range(0, 100)]
	public int interactTimeStep;

	[Header("Actual Build Versions Android/IOS")]
	public int actualAndroidVersion;
	public int actualIOSVersion;

	public int rewardForUpdateGame;
	public bool getRewardForUpdate;

	[Header("Fue settings")]
	public int fueRecustomizationMatch3Level;
	public int fueHistoryPhotosMatch3Level;
	public string fueRecustomizationName;
	public string fueRecustomizationBuildingName;
	public string fueHistoryPhotosName;

	[Header("Pushes")]
	public int minLevelForPushNotifications;

	/// <summary>
	/// Returns the coins of the first entry with this type; with no matching entry the result is
	/// 9999.
	/// </summary>
	public int GetBoosterPrice(BoosterType type)
	{
		for(int i = 0; i < boosterSettings.Length; i++)
		{
			if(boosterSettings[i].type == type)
				return boosterSettings[i].coins;
		}
		return 9999;
	}

	/// <summary>
	/// A type with no entry reports minimum level 0.
	/// </summary>
	public int GetBoosterMinMatch3Level(BoosterType type)
	{
		for(int i = 0; i < boosterSettings.Length; i++)
		{
			if(boosterSettings[i].type == type)
				return boosterSettings[i].minMatch3Level;
		}
		return 0;
	}

	/// <summary>
	/// Matches only an auto-reward entry whose minMatch3Level equals currentLevel exactly, so it
	/// reports true only on that level. With no match, type is still assigned Lightning, as an out
	/// parameter must be, and false is returned.
	/// </summary>
	public bool IsNewBoosterUnlocked(int currentLevel, out BoosterType type)
	{
		for(int i = 0; i < boosterSettings.Length; i++)
		{
			if(boosterSettings[i].autoReward == true && boosterSettings[i].minMatch3Level == currentLevel)
			{
				type = boosterSettings[i].type;
				return true;
			}
		}

		type = BoosterType.Lightning;
		return false;
	}

	/// <summary>
	/// The first tier with timeLeft at or above its threshold wins, so tiers go from the largest
	/// threshold down. With thresholds 3600 and 600 priced 20 and 10, timeLeft 1000 gives 10 and
	/// 5000 gives 20; below every threshold the price is 0.
	/// </summary>
	public int GetSpeedUpPrice(int timeLeft)
	{
		for(int i = 0; i < speedUpPrices.Length; i++)
		{
			if(timeLeft >= speedUpPrices[i].timeLeft)
				return speedUpPrices[i].priceValue;
		}
		return 0;
	}

	/// <summary>
	/// GetCurrentTematicSkinName reads this list, and its order decides which skin wins when
	/// windows overlap.
	/// </summary>
	public List<TematicGameSkin> TematicGameSkins = new List<TematicGameSkin>();

	public IEnumerable<string> GetProgressFixes()
	{
		return _progressFixes;
	}

	public IEnumerable<string> GetPersistantProgressFixes()
	{
		return _persistantProgressFixes;
	}
}
