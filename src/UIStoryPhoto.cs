/*
 * Shows a journal story photo when it is unlocked and a lock overlay when it is not, with an
 * optional description panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIStoryPhoto: UIObject<StoryPhoto>
{
    public Image photoImage;
    public TMP_Text DescriptionTtextElement;
    public GameObject goLocked;

    protected override void OnOriginSet()
    {
        UpdateImage();
        
    }

    /// <summary>
    /// Unlocked photos load their sprite by SpriteName from StoryPhotos and their text from the key
    /// Id plus ".Desc". Locked photos disable the image and show the lock. The description element
    /// is optional, and its parent object is what gets shown or hidden.
    /// </summary>
    public void UpdateImage()
    {
        if (Origin.Unlocked)
        {
            photoImage.enabled = true;
            photoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "StoryPhotos", Origin.SpriteName);
            goLocked.SetActive(false);

            if (DescriptionTtextElement != null)
            {
                DescriptionTtextElement.transform.parent.gameObject.SetActive(true);
                DescriptionTtextElement.text = Language.Get(Origin.Id + ".Desc", "Journal");
            }
        }
        else
        {
            if (DescriptionTtextElement != null)
            {
                DescriptionTtextElement.transform.parent.gameObject.SetActive(false);
            }
            photoImage.enabled = false;
            goLocked.SetActive(true);
        }
    }
}
