/*
 * A selectable friend row that shows a name and icon and holds a checkbox state. Clicks toggle the
 * state and notify the main UI. Check sets the state silently.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class UIFriend : UIObject<Friend>
{

    public Image iconImage;
    public TMP_Text nameTextElement;
    public GameObject iconCheckbox;
    /// <summary>
    /// The selection state starts true, and the checkbox object mirrors it.
    /// </summary>
    public bool Active = true;
    protected override void OnOriginSet()
    {
        FacebookSocialPlatform.FBFriend info = Origin.FriendInfo;
        nameTextElement.text = info.FriendName;
        // The icon is fetched by coroutine only if the row is active, the friend is not a
        // silhouette, and no icon is cached yet.
        if (gameObject.activeInHierarchy && !info.IsSilhouetteStatus && info.Icon == null)
        {
            StartCoroutine(info.GetUserImage(SetItemImage));
        }
        else
        {
            SetItemImage(info.Icon);
        }
    }

    public void OnButtonClick()
    {
        Active = !Active;
        iconCheckbox.SetActive(Active);
        // The main controller is notified after the state changes, so it reads the new value.
        UIMainController.Instance.NotifySelectFriend();
    }

    public void Check(bool op)
    {
        Active = op;
        // Unlike a click, this sends no notification.
        iconCheckbox.SetActive(op);
    }

    private void SetItemImage(Sprite sp)
    {
        if (sp != null)
        {
            iconImage.sprite = sp;
        }
    }
}
