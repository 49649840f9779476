/*
 * Maps a currency string to a CurrencyType, matching case-insensitively through ToLower against
 * "$", "coins" and "group".
 */
using System.Collections.Generic;

public static class CurrencyTypeExtensions {
	private static Dictionary<string, CurrencyType> _currencyTypes = new Dictionary<string, CurrencyType>
	{
		{"$", CurrencyType.RealMoney},
		{"coins", CurrencyType.GameMoney},
		{"group", CurrencyType.Group}
	};


	public static CurrencyType GetCurrencyType(string typeString)
	{
		CurrencyType currencyType;
		// Any string not in the table falls back to RealMoney; a null string throws at ToLower
		// instead of falling back.
		if (!_currencyTypes.TryGetValue(typeString.ToLower(), out currencyType))
		{
			currencyType = CurrencyType.RealMoney;
		}
		return currencyType;
	}
}
