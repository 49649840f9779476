/*
 * Opens the same simple popup with different localized texts for connection, purchase and memory
 * problems. Each method looks up two keys in the Predefined table, a message and a TryAgain or OK
 * label, and passes them to OpenPopup with the caller's callback.
 */
using UnityEngine;

public class UILostConnectionPopup : UISimplePopupWindow
{
    public void OpenPopupCheckConnection(System.Action<PopupCallbackParameters> callback)
    {
        // The try-again label goes with the connection messages, here and in OpenPopupFirstLoad;
        // all other messages use the OK label.
        OpenPopup(callback,
            Language.Get("LostConnectionPopup.CheckConnection", "Predefined"),
            Language.Get("LostConnectionPopup.TryAgain", "Predefined"));
    }

    public void OpenPopupFirstLoad(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback,
            Language.Get("LostConnectionPopup.FirstLoad", "Predefined"),
            Language.Get("LostConnectionPopup.TryAgain", "Predefined"));
    }

    public void OpenPopupCheckConnectionFB(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback,
            Language.Get("LostConnectionPopup.CheckConnectionFB", "Predefined"),
            Language.Get("LostConnectionPopup.OK", "Predefined"));
    }

    public void OpenPopupWaitForIAPInitialized(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback, 
            Language.Get("LostConnectionPopup.IAPInitFailed", "Predefined"),
            Language.Get("LostConnectionPopup.OK", "Predefined"));
    }

    public void OpenPopupIAPValidationError(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback,
            Language.Get("LostConnectionPopup.IAPValidation", "Predefined"),
            Language.Get("LostConnectionPopup.OK", "Predefined"));
    }

    /// <summary>
    /// A success message is shown through the same popup, taken from the CommonPopup keys rather
    /// than the LostConnectionPopup ones.
    /// </summary>
    public void OpenPopupIAPSuccessful(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback,
            Language.Get("CommonPopup.IAPSuccessful", "Predefined"),
            Language.Get("LostConnectionPopup.OK", "Predefined"));
    }

    public void OpenPopupActionRequireNetwork(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback,
            Language.Get("CommonPopup.NeedInternet", "Predefined"),
            Language.Get("LostConnectionPopup.OK", "Predefined"));
    }

    /// <summary>
    /// The message key comes from the InsufficientMemory group; the label is the same OK key as the
    /// others.
    /// </summary>
    public void OpenPopupInsufficientMemory(System.Action<PopupCallbackParameters> callback)
    {
        OpenPopup(callback,
            Language.Get("InsufficientMemory.Text", "Predefined"),
            Language.Get("LostConnectionPopup.OK", "Predefined"));
    }
}
