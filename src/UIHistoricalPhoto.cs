/*
 * Shows a historical photo in one of three states, chosen by how many fragments are unlocked. With
 * none unlocked, it shows the lock. With all unlocked, it shows the full image and localized text.
 * In between, it shows the unlocked fragments through the fragment container. The description and
 * title fields are optional and are checked for null first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIHistoricalPhoto : UIObject<HistoricalPhoto>
{
    public GameObject       goLock;
    public Image            imageUnlocked;
    public UIPhotoFragmentsContainer fragmentsContainer;

    public TMP_Text         DescriptionText;
    public TMP_Text         TitleText;
    
    public void UpdateImage()
    {
        if (Origin.IsAllFragmentsLocked())
        {
            // None are unlocked: show only the lock and hide the fragments and texts.
            goLock.SetActive(true);
            imageUnlocked.gameObject.SetActive(false);
            fragmentsContainer.elementsRoot.gameObject.SetActive(false);

            if (DescriptionText != null)
            {
                // The description's parent is toggled, not the text itself.
                DescriptionText.transform.parent.gameObject.SetActive(false);
            }
            if (TitleText != null)
            {
                TitleText.gameObject.SetActive(false);
            }
        }
        else
        if (Origin.IsAllFragmentsUnlocked())
        {
            goLock.SetActive(false);
            imageUnlocked.gameObject.SetActive(true);
            // The sprite path repeats the Id as folder and name, so Id "p1" loads "p1/p1" from
            // HistoricalPhotos.
            imageUnlocked.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "HistoricalPhotos", Origin.Id + "/" + Origin.Id);
            fragmentsContainer.elementsRoot.gameObject.SetActive(false);

            if (DescriptionText != null)
            {
                DescriptionText.transform.parent.gameObject.SetActive(true);
                // Text keys are "Id.Desc" and "Id.Title" in the "Journal" table.
                DescriptionText.text = Language.Get(Origin.Id + ".Desc", "Journal");
            }
            if (TitleText != null)
            {
                TitleText.gameObject.SetActive(true);
                TitleText.text = Language.Get(Origin.Id + ".Title", "Journal");
            }
        }
        else
        {
            if (DescriptionText != null)
            {
                DescriptionText.transform.parent.gameObject.SetActive(false);
            }
            if (TitleText != null)
            {
                TitleText.gameObject.SetActive(false);
            }

            goLock.SetActive(false);
            imageUnlocked.gameObject.SetActive(false);
            fragmentsContainer.elementsRoot.gameObject.SetActive(true);
            // Partial progress: the container is given only the unlocked fragments.
            fragmentsContainer.UpdateContainer(Origin.GetUnlockedFragments());
        }
    }
}
