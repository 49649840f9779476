/// <summary>
/// What a plant gives when it is harvested: coins (PlantationController's coin reward) or a
/// crafted booster. Plant data stores the number, so new kinds go last.
/// </summary>
public enum GardenRewardType
{
    Coins,
    Booster
}
