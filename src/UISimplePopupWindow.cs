/*
 * Shows a generic popup with an optional title, button label and image, and reports Accepted or
 * Denied to the opener's callback when one of its buttons closes it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISimplePopupWindow : UIPopupWindow
{
    public TMP_Text titleTextElement;
    public TMP_Text buttonTextElement;
    public Image SkinImage;

    public void OpenPopup(System.Action<PopupCallbackParameters> callback, string titleText, string buttonText)
    {
        // The base opening runs first. A label is then replaced only when its element is assigned
        // and the new text is non-empty; otherwise the prefab's text stays.
        OpenPopup(callback);
        if (titleTextElement && !string.IsNullOrEmpty(titleText))
        {
            titleTextElement.text = titleText;
        }

        if (buttonTextElement && !string.IsNullOrEmpty(buttonText))
        {
            buttonTextElement.text = buttonText;
        }
    }
    
    public void OpenPopup(System.Action<PopupCallbackParameters> callback, Sprite sprite, string titleText, string buttonText)
    {
        OpenPopup(callback);
        if (titleTextElement && !string.IsNullOrEmpty(titleText))
        {
            titleTextElement.text = titleText;
        }

        if (buttonTextElement && !string.IsNullOrEmpty(buttonText))
        {
            buttonTextElement.text = buttonText;
        }

        // A null sprite leaves the current image unchanged.
        if (sprite != null)
        {
            SkinImage.sprite = sprite;
        }
    }
    
    public void OnAcceptButtonClick()
    {
        CloseWindow(new PopupCallbackParameters
        {
            CallbackType = PopupCallbackType.Accepted
        });
    }

    public void OnDeclineButtonClick()
    {
        CloseWindow(new PopupCallbackParameters
        {
            CallbackType = PopupCallbackType.Denied
        });
    }
}
