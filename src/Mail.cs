/*
 * Represents one mail item read from XML, holding its display keys and a list of rewards. ReadXml
 * must run before ReceiveAllRewards or GetRewardByType, because it is what creates the Rewards
 * list. Each reward element is passed to a reward class chosen by its type attribute. Claiming the
 * mail grants every reward and reports the first coins reward to analytics.
 */
using System;
using System.Xml;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class Mail
{
	public string Id { get; private set; }
	public string PrefabName { get; private set; }
	public string IconName { get; private set; }
	public string UISpriteName { get; private set; }

	public string TitleTextKey { get; private set; }
	public string MailTextKey { get; private set; }
	public string ButtonTextKey { get; private set; }

	public List<MailRewardBase> Rewards { get; private set; }

	public Mail(string id)
	{
		Id = id;
	}

	public void ReceiveAllRewards()
	{		
		Rewards.ForEach(x => x.ReceiveReward());
		
		// Only the first coins reward found is reported to analytics.
		CoinsMailReward coinsReward = GetRewardByType<CoinsMailReward>();
		if(MonoSingleton<AnalyticsController>.HasInstance && coinsReward != null)
		{
			MonoSingleton<AnalyticsController>.Instance.TrackCoinsEarned(coinsReward.Coins, Id, "MailReward");
		}
	}
	
	public T GetRewardByType<T>() where T : MailRewardBase
	{
		// Returns null when no reward of type T exists, for example when coins are asked for on a
		// mail holding only a booster.
		return Rewards.FirstOrDefault(x => (x is T)) as T;
	}

	public bool ReadXml(XmlReader reader)
	{
		reader.MoveToContent();

		PrefabName = reader.GetAttribute("prefabName");
		IconName = reader.GetAttribute("iconName");
		UISpriteName = reader.GetAttribute("uiSprite");
		TitleTextKey = reader.GetAttribute("titleTextKey");
		MailTextKey = reader.GetAttribute("mailTextKey");
		ButtonTextKey = reader.GetAttribute("buttonTextKey");

		Rewards = new List<MailRewardBase>();
		
		try
		{
			reader.MoveToContent();

			while (reader.ReadToFollowing("reward"))
			{
				reader.MoveToContent();
				
				if (reader.NodeType == XmlNodeType.Element)
				{
					// The subtree reader is limited to this reward element. The type attribute is
					// still read from the outer reader, which stays on the element.
					XmlReader subtree = reader.ReadSubtree();

					string actionType = reader.GetAttribute("type");

					MailRewardBase reward = null;
					switch (actionType)
					{
						case "coins":
							reward = new CoinsMailReward();
							break;
						case "booster":
							reward = new BoosterMailReward();
							break;		
						default:
							Debug.LogFormat("Unknown action type: {0}", actionType);
							break;
					}
					
					// Rewards of unknown type, and rewards whose own parse fails, are dropped
					// while reading continues with the next reward.
					bool rewardReadXmlSuccess = reward != null && reward.ReadXml(subtree);
					
					if (rewardReadXmlSuccess)
					{
						Rewards.Add(reward);
					}
				}
			}
			
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
		}

		return false;
	}

}
