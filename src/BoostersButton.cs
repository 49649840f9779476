/*
 * Two button handlers: one toggles the HUD booster buttons between shown and hidden, the other
 * refreshes the selected-booster panel. Both play the tap sound after acting.
 */
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

public class BoostersButton : MonoBehaviour
{

    public void OnButtonClickAction()
    {
        if (!MonoSingleton<HUDController>.Instance.IsBoosterButtonsShown)
        {
            MonoSingleton<HUDController>.Instance.ShowBoosterButtons();
        }
        else
        {
            MonoSingleton<HUDController>.Instance.HideBoosterButtons();
        }
        AudioAssistant.Shot("TileTap", 0);
    }

    public void OnButtonClickCancel()
    {
        MonoSingleton<HUDController>.Instance.UpdateSelectedBoosterPanel(true);
        AudioAssistant.Shot("TileTap", 0);
    }
}
