/*
 * Popup that fills a title and body from information data stored in the "settings" asset bundle
 * under a content id. It hides the button that opened it while it is open and shows it again on
 * close.
 */
using UnityEngine;
using TMPro;

public class UIInformationPopup : UIPopupWindow
{

    private GameObject _infoBtn;
    public TMP_Text textMesh;
    public TMP_Text titleMesh;

    public void Initialize(string contentID, GameObject infoBtn = null)
    {
        var data = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<UIInformationData>("settings", contentID, true);
        // Unknown ids leave the texts and the stored button as they were.
        if (data == null) {
            return;
        }

        var title = data.GetTitle();
        titleMesh.text = Language.Get(title, "Journal");

        SetText(data.GetInformationType(), data.GetContent(), contentID);

        _infoBtn = infoBtn;
    }

    public override void OpenPopup(System.Action<PopupCallbackParameters> callback)
    {
        base.OpenPopup(callback);
        if (_infoBtn)
            _infoBtn.SetActive(false);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        if (_infoBtn)
            _infoBtn.SetActive(true);
    }

    /// <summary>
    /// Picks the body text by type. Default uses the localized text directly. Pet and Plantation
    /// fill it in as a format string with live values, and if their lookup fails the previous text
    /// stays.
    /// </summary>
    private void SetText(InformationType informType, string textKey, string contentId)
    {
        switch (informType)
        {
            case InformationType.Default:
                textMesh.text = Language.Get(textKey, "Journal");
                break;
            case InformationType.Pet:
                PetAnimal petAnimal = MonoSingleton<GameController>.Instance.MagicBox.GetPetAnimalByName(contentId);
                // Pet text needs at least one reward, because only the first reward's amount is
                // shown.
                if (petAnimal != null && petAnimal.PetAnimalRewards.Count > 0)
                {
                    textMesh.text = string.Format(Language.Get(textKey, "Journal"), 
                    petAnimal.EatingCount, MonoSingleton<GameController>.Instance.MyPets.GetTimeBetweenEating(petAnimal), petAnimal.PetAnimalRewards[0].reward.GetAmount());
                }
                break;
            case InformationType.Plantation:
                PlantElement plantElement = MonoSingleton<GameController>.Instance.MagicBox.GetPlantElementByName(contentId);
                if (plantElement != null)
                {
                    textMesh.text = string.Format(Language.Get(textKey, "Journal"),
                    plantElement.pourCount, plantElement.timeBetweenPour / Constants.SEC_IN_HOUR, plantElement.rewardCount);
                }
                break;

        }
    }
}
