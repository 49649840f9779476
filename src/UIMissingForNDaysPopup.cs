/// <summary>
/// Mail popup that adds nothing to the multi-reward popup.
/// </summary>
public class UIMissingForNDaysPopup : UIMultiRewardPopup
{
}
