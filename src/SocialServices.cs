using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using SimpleJSON;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
///  Основная обертка, которая управляет соц. платформами 
/// </summary>
public static class SocialServices
{

    public enum AchievementIds
    {
        CompleteTutorial = 0,           //	Достижение в честь завершения обучения	
        Complete3LevelWithOutFail = 1,  //	Достижение в честь завершения 3х уровней без проваливания	
        Complete5LevelWithOutFail = 2,  //	Достижение в честь завершения 5ти уровней без проваливания	
        Complete10LevelWithOutFail = 3, //	Достижение в честь завершения 10 уровней без проваливания	
        Complete15LevelWithOutFail = 4, //	Достижение в честь завершения 15 уровней без проваливания	
        UseAnyPowerOutsideTutorial = 5, //	Достижение в честь использования любой способности после обучения
        UnlockWatermelon = 6,           //	Достижение в честь разблокировки арбуза	
        UnlockPumpkin = 7,              //	Достижение в честь разблокировки тыквы
        UnlockTnTbarre = 8,             //	Достижение в честь разблокировки динамита
        UnlockFruitMix = 9,             //	Достижение в честь разблокировки фруктового микса
        RestoreLocation1 = 10,          //	Достижение за полное восстановление локации 1
        RestoreLocation2 = 11,          //	Достижение за полное восстановление локации 2
        RestoreLocation3 = 12,          //	Достижение за полное восстановление локации 3		
        RestoreAllOldPhoto = 13,        //	Достижение за полное восстановление старого фото		
        UnlockHammer = 14				//	Достижение в честь разблокировки молота
    }

    public struct AchievementData
    {
        public string Uid;
        public string GplayId;
        public string IosId;

        public AchievementData(string id, string gplayId, string iosId)
        {
            Uid = id;
            GplayId = gplayId;
            IosId = iosId;
        }
    } 

    private static List<AchievementData> _achievementsData;

    private static ISocialServicePlatform _socialServicesPlatform;

    #region init

    private static bool _isInit;
    public static void Init()
    {
        if (_isInit)
        {
            return;
        }

        _isInit = true;
        _achievementsData = new List<AchievementData>();
        ParseAchievementsData();
    }
    #endregion

    public static ISocialServicePlatform SocialServicesPlatform
    {
        get
        {
            if (_socialServicesPlatform == null)
            {
                _socialServicesPlatform = GetDefaultSocialServicesPlatform();
            }
            return _socialServicesPlatform;
        }
    }

    private static ISocialServicePlatform GetDefaultSocialServicesPlatform()
    {
        return new AndroidGooglePlaySocialServicesPlatform();
    }

    private static void ParseAchievementsData()
    {
        TextAsset achievementsData = Resources.Load("achievementsData") as TextAsset;

        JSONNode node = JSONNode.Parse(achievementsData.text);
        for (int i = 0; i < node.Count; ++i)
        {
            string id = (string)node[i]["uid"];
            string gplayId = (string)node[i]["gplayId"];
            string iosId = (string)node[i]["iosId"];
            AchievementData achievementGroupData = new AchievementData(id,gplayId,iosId);
            _achievementsData.Add(achievementGroupData);
        }
	}


	public static void PostLevelToLeaderBoard(int level)
    {
        string id = string.Empty;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                id = ConstantsSocial.LEADERBOARD_LEVELS_ID_ANDROID;
                break;
            case RuntimePlatform.IPhonePlayer:
                id = ConstantsSocial.LEADERBOARD_LEVELS_ID_IOS;
                break;
        }

        if (SocialServicesPlatform.IsAuthenticated())
            SocialServicesPlatform.ReportScore(level, id, test => { Debug.Log("report level to social-succes"); });

    }

    public static void CompleteAchievement(AchievementIds id)
    {
        AchievementData data = _achievementsData.FirstOrDefault(x => x.Uid == id.ToString());
        if (SocialServicesPlatform.IsAchievementsSupported())
        {
            if (SocialServicesPlatform.IsAuthenticated())
            {
                SocialServicesPlatform.ReportProgress(data, succes =>
                {
		            StorageController.Instance.Progress.SetCompletedAchievementValue(id, succes);
	            });
            }
            else
            {
				StorageController.Instance.Progress.SetCompletedAchievementValue(id, false);
            }
        }
    }
}
