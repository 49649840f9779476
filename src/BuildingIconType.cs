// Icon shown over a building: its repair state while it is built, or the button to press once it is built.
public enum BuildingIconType
{
    BuildingState,
    WaitingForButton
}
