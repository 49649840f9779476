// How a bird flies to its next waypoint. AnimalsController fills BirdMovementAI's choices with the
// numbers of these (weighted), and a bird called in by a quest always gets 3 (Spiral, then it lands),
// so the order is kept. None means "pick one of the choices at random".
public enum AnimalMovementType
{
    None,
    Linear,
    Sinusoidal,
    Spiral
}
