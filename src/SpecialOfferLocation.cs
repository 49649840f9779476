using System;

/// <summary>
/// Places where a special offer may be shown. An offer's "location" field may name several,
/// separated by commas ("Default, Bank"), and IsAvailableOnLocation tests them as flags.
/// </summary>
[Flags]
public enum SpecialOfferLocation
{
	None = 0,
	Default = 1,
	NoLives = 2,
	Bank = 4,
	BankCoins = 8,
	BankBoosters = 16,
	GardenDefault = 32
}
