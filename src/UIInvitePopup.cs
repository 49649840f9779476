/*
 * Asks the friends platform to open its invite flow with the between-levels reminder type, then
 * closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;


public class UIInvitePopup : UIPopupWindow
{
    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public void Invite()
    {
        SocialController.Instance.FriendsPlatform.TryOpenInviteFriends(InvitationType.ReminderBetweenLevels);
        CloseWindow();
    }
}
