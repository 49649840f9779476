// Why a building's skin changes: nothing to animate, a repair step, the building becoming
// customizable, a skin previewed in the customize window, or a skin chosen for free.
// BuildingTransitionAnimation plays for the transition it is set to.
public enum BuildingTransitionType
{
    None,
    Progress,
    MakeCustomizable,
    PreviewCustomization,
    FreeCustomization
}
