/*
 * Developer hooks for the mail system. TestAddMail adds a mail by id. Test opens that mail's
 * popup: on first use it loads the prefab from Resources under MailWindows and attaches it to the
 * GameUI window. When the popup closes, the mail is claimed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TestRewardPopup : MonoBehaviour
{
    public void TestAddMail(string mailId)
    {
        MonoSingleton<GameController>.Instance.MailSystem.AddMail(mailId);
    }
    
    public void Test(string mailId)
    {
        var mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(mailId);
        // Assumes the id names an existing mail, since its PrefabName is read straight away.
        if (!UIMainController.Instance.HasWindow(mail.PrefabName))
        {
            var movePopup = Resources.Load<GameObject>("MailWindows/" + mail.PrefabName);
            var mainWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            mainWindow.AddChildPopup(movePopup.GetComponent<UIBaseWindow>());
        }

        var popup = UIMainController.Instance.GetWindow<UIBaseMailPopup>(mail.PrefabName);
        popup.OpenMailPopup(mail, x => OnCloseMailPopupWindow(mail, x));
    }
    
    private void OnCloseMailPopupWindow(Mail mail, PopupCallbackParameters callbackParameters)
    {
        MonoSingleton<GameController>.Instance.MailSystem.ClaimMail(mail, true);
    }
}
