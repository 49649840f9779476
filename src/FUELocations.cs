// Place a first-time-user tutorial is bound to (FUEConditions.FUELocation); the tutorials so far are bound to none.
public enum FUELocations
{
    None
}
