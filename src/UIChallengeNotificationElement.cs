/*
 * Notification element whose click opens the DailyChallengesPopup window; updating, showing and
 * hiding change nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UIChallengeNotificationElement : MonoBehaviour
{
    public void UpdateElement()
    {

    }

    public void ShowElement()
    {

    }

    public void HideElement()
    {
        UpdateElement();
    }

    public void OnButtonClick()
    {
        UIDailyChallengesPopup challengesWindow = UIMainController.Instance.GetWindow<UIDailyChallengesPopup>("DailyChallengesPopup");
        challengesWindow.OpenWindow();
    }
}
