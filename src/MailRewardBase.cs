using System.Xml;

/// <summary>
/// Base of the rewards a mail holds. Mail creates one per reward element by its type attribute and
/// lets it read its own parameters; claiming the mail calls ReceiveReward on each.
/// </summary>
public abstract class MailRewardBase
{
	public abstract void ReceiveReward();

	public abstract string GetUIPrefabName();

	public abstract string GetUIText();

	/// <summary>
	/// Reads the reward's parameters from its element; false when they could not be read, and
	/// Mail then drops the reward.
	/// </summary>
	public abstract bool ReadXml(XmlReader subtree);
}
