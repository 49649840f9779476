/*
 * Fills a journal friend card with its sprite and name. The description is shown only once the
 * friend is unlocked. Refresh happens whenever a new origin is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIJournalFriend : UIObject<JournalFriend>
{
	public Image photoImage;
    public TMP_Text NametextElement;
    public TMP_Text DescTextElement;

    protected override void OnOriginSet()
    {
        UpdateImage();
    }

    public void UpdateImage()
    {
        // The sprite is loaded from the "JournalFriends" folder by the origin's current sprite
        // name.
        photoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "JournalFriends", Origin.CurrentSpriteName);
        // Locked friends show the unavailable name.
        NametextElement.text = Origin.Unlocked ?  Origin.LocalizedName: Origin.UnavailableName;
		
        // The description is hidden first, so a reused card never keeps old text when it shows a
        // locked friend.
        if (DescTextElement != null) DescTextElement.transform.parent.gameObject.SetActive(false);
        if (Origin.Unlocked && DescTextElement != null)
        {
            DescTextElement.transform.parent.gameObject.SetActive(true);
            DescTextElement.text = Language.Get(Origin.Id + ".Desc", "Journal");
        }
    }
}
