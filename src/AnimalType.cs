// Kind of garden animal: it tells AnimalsController which AI the animal's prefab carries (a bird's
// BirdMovementAI, a hedgehog's or a bat's WaypointsMovementAI).
public enum AnimalType
{
    Bird,
    Hedgehog,
    Bat
}
