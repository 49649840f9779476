/// <summary>
/// What a special offer is paid with, read from its "type" field by CurrencyTypeExtensions:
/// "$" is real money, "coins" the game's coins, and "group" a combined offer of mini packs.
/// Money is the same value as RealMoney.
/// </summary>
public enum CurrencyType
{
	RealMoney = 0,
	Money = RealMoney,
	GameMoney = 1,
	Group = 2
}
