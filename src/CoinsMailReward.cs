/*
 * Grants a fixed coin amount read from a coins child element; Mail reports this amount to
 * analytics when the reward is claimed.
 */
using System;
using System.Xml;
using UnityEngine;

public class CoinsMailReward : MailRewardBase
{
	public int Coins { get; private set; }

	public override void ReceiveReward()
	{
		MonoSingleton<GameController>.Instance.AddCoins(Coins, false, false);
	}

	public override string GetUIPrefabName()
	{
		return "coins";
	}

	public override string GetUIText()
	{
		// Unlike boosters, the count is shown even when it is 1 or 0.
		return Coins.ToString();
	}

	public override bool ReadXml(XmlReader subtree)
	{
		string name = string.Empty;
		string value = string.Empty;

		try
		{
			subtree.MoveToContent();
			while (subtree.Read())
			{
				if (subtree.NodeType != XmlNodeType.Element)
				{
					continue;
				}

				name = subtree.Name;
				subtree.Read();
				value = subtree.Value;

				switch (name)
				{
					case "coins":
						// Convert.ToInt32 throws on non-numeric text, so the read fails and Mail
						// drops this reward.
						Coins = Convert.ToInt32(value);
						break;
					default:
						Debug.LogFormat("Unknown parameter: {0} : {1}", name, value);
						break;
				}
			}

			return true;
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
			Debug.LogErrorFormat("{0} {1}", name, value);
		}

		return false;
	}

}
