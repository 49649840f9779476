/*
 * Grants some number of one booster kind, parsed from the amount and type child elements of a
 * reward element.
 */
using System;
using System.Xml;
using UnityEngine;

public class BoosterMailReward : MailRewardBase
{
	public int Amount { get; private set; }
    public BoosterType Type { get; private set; }

    public override void ReceiveReward()
    {
		MonoSingleton<GameController>.Instance.AddBooster(Type, Amount);
	}

	public override string GetUIPrefabName()
	{
		return Type.ToString();
	}

	public override string GetUIText()
	{
		// A single booster shows no count: an Amount of 1 gives an empty string, and 3 gives "3".
		return Amount <= 1 ? string.Empty : Amount.ToString();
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
				// Steps from the start tag to its text node so Value holds the content; for
				// example, an amount element containing 3 gives "3".
				subtree.Read();
				value = subtree.Value;

				switch (name)
				{
					case "amount":
						Amount = Convert.ToInt32(value);
						break;
					case "type":
						// Enum.Parse throws on a name that is not in BoosterType, which makes the
						// whole read return false.
						Type = (BoosterType) Enum.Parse(typeof(BoosterType), value);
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
