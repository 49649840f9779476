/// <summary>
/// What a shop element sells. Shop element assets store the number, so new kinds go last.
/// </summary>
public enum ShopElementType
{
  Pet,
  Skin,
  Building,
  PlantSeed
}
