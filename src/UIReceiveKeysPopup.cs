/*
 * Closes this popup on Continue and starts the match-3 level through the game window's start
 * handler.
 */
using UnityEngine;

public class UIReceiveKeysPopup : UIBaseWindow
{
    public void OnContinueButtonClick()
    {
        CloseWindow();
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.OnStartMatch3ButtonClick();
    }
}
