/*
 * Shows a friend's icon, loading it asynchronously when it has not been fetched yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFrendies : UIObject<Friend>
{
    public Image iconImage;

    protected override void OnOriginSet()
    {
        FacebookSocialPlatform.FBFriend info = Origin.FriendInfo;
        // A coroutine can only start on an active object, so inactive or silhouette cases fall
        // back to the cached icon. A null icon leaves the current sprite in place.
        if (gameObject.activeInHierarchy && !info.IsSilhouetteStatus && info.Icon == null)
        {
            StartCoroutine(info.GetUserImage(SetItemImage));
        }
        else
        {
            SetItemImage(info.Icon);
        }
    }

    private void SetItemImage(Sprite sp)
    {
        if (sp != null)
        {
            iconImage.sprite = sp;
        }
    }
}
