/*
 * A badge that shows a pending hearts count and opens the lives inbox when clicked.
 */
using UnityEngine;

using TMPro;

public class UIHeartsNotificationElement : MonoBehaviour
{
    public TMP_Text heartsMessagesTextElement;

    public void UpdateElement(int count)
    {
        // Zero or negative counts hide the badge and leave the old text.
        if (count > 0)
        {
            gameObject.SetActive(true);
            heartsMessagesTextElement.text = count.ToString();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void HideElement()
    {
        // Hiding goes through the count path with 0.
        UpdateElement(0);
    }

    public void OnButtonClick()
    {
        var window = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
        window.OpenWindow();
    }
}
