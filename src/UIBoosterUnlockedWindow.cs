/*
 * Popup that shows a newly unlocked booster and closes as accepted on continue.
 */
using UnityEngine;


public class UIBoosterUnlockedWindow : UIPopupWindow
{
    public RectTransform BoosterContainer;

    public UIPopupWindow SetData(BoosterType boosterType)
    {
        // The prefab path is built from the enum name, such as "UI/Match3/Boosters/Swap". SetData
        // returns the window for chaining.
        RectTransform staff = GameObject.Instantiate(ResourceManager.GetResource<RectTransform>("UI/Match3/Boosters/" + boosterType.ToString(), string.Empty));
        staff.SetParent(BoosterContainer, false);
        return this;
    }

    public void OnContinueButtonClick()
    {
        this.CloseWindow(new PopupCallbackParameters()
        {
            CallbackType = PopupCallbackType.Accepted
        });
    }
}
