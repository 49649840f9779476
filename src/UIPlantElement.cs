/*
 * Shows one plant element in the garden list. Init loads and fits its sprite, and UpdateImage
 * switches between the locked and unlocked looks, showing the icon and button that match the pour
 * state. Update fills the timer bar from the progress that PlantationController.UpdateTimer stores
 * on the plant. The pour and reward buttons forward to PlantationController and then redraw the
 * state icon, and clicking the icon selects it in its UIGardenContainer.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Иконка растения для примера
/// </summary>
public class UIPlantElement : UILockedObject, IInformative
{
    #region Fields

    public GameObject NeedPourIcon;
    public GameObject GetRewardIcon;
    public GameObject BetweenPourIcon;
    public Button GetRewardButton;
    public Button PourPlantButton;
    public Image TimerLineImage;
    public GameObject CurrentSeedCountT;
    public GameObject[] SeedCircles;

    #endregion

    public void Init()
    {
        var pl = (PlantElement)Origin;
        PhotoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>("uibundle", pl.SpriteName, true);

        PhotoImage.SetNativeSize();
        // Starts from the native size and divides by the larger axis ratio to fit 280x320 while
        // keeping the aspect ratio. Example: 560x320 gives ratios 2 and 1, so it becomes 280x160;
        // a 140x160 sprite has ratio 0.5 and is scaled up to 280x320.
        PhotoImage.rectTransform.sizeDelta /= CalculateScaleCoef(PhotoImage.rectTransform, 280, 320);
    }
    float CalculateScaleCoef(RectTransform tex, int maxX, int maxY)
    {
        var fx = tex.sizeDelta.x / maxX;
        var fy = tex.sizeDelta.y / maxY;
        var scaleCoef = fx >= fy ? fx : fy;
        return scaleCoef;
    }

    /// <summary>
    /// Обновить иконку
    /// </summary>
    public override void UpdateImage()
    {
        // The locked branch leaves the state icons and buttons as they were; only the unlocked
        // branch calls ShowProgressIcon.
        var plant = Origin as PlantElement;
        if (Origin.Unlocked)
        {
            ActiveSprite.SetActive(true);
            LockedSprite.SetActive(false);
            ShowProgressIcon(plant.currentPourState);
            textElement.gameObject.SetActive(true);
            textElementWhenLocked.gameObject.SetActive(false);
        }
        else
        {
            LockedSprite.SetActive(true);
            ActiveSprite.SetActive(false);
            textElement.gameObject.SetActive(false);
            textElementWhenLocked.gameObject.SetActive(true);
        }
        SetBottomTextValue();
    }
    public override void Awake()
    {
        base.Awake();
        // Listeners are added once here, so both buttons call the handlers below for this icon's
        // Origin.
        GetRewardButton.onClick.AddListener(OnButtonTakeRewardClick);
        PourPlantButton.onClick.AddListener(OnButtonPourPlantClick);
    }
    public void Update()
    {
        var plant = Origin as PlantElement;
        // The bar is only updated while waiting between pours; in other states it keeps its last
        // fill.
        if (plant != null && plant.currentPourState == PlantElement.PlantPourStatus.BetweenPour)
        {
            TimerLineImage.fillAmount = plant.remainingTimeForNextPour;
        }
    }

    /// <summary>
    /// Обновить иконку процесса
    /// </summary>
    /// <param name="state"></param>
    private void ShowProgressIcon(PlantElement.PlantPourStatus state)
    {
        // Each state shows exactly one of the three status icons and at most one of the two
        // buttons.
        switch (state)
        {
            case PlantElement.PlantPourStatus.BetweenPour:
                NeedPourIcon.SetActive(false);
                GetRewardIcon.SetActive(false);
                BetweenPourIcon.SetActive(true);
                PourPlantButton.gameObject.SetActive(false);
                GetRewardButton.gameObject.SetActive(false);
                break;
            case PlantElement.PlantPourStatus.NeedWater:
                NeedPourIcon.SetActive(true);
                GetRewardIcon.SetActive(false);
                BetweenPourIcon.SetActive(false);
                PourPlantButton.gameObject.SetActive(true);
                GetRewardButton.gameObject.SetActive(false);
                break;
            case PlantElement.PlantPourStatus.GetReward:
                GetRewardIcon.SetActive(true);
                NeedPourIcon.SetActive(false);
                BetweenPourIcon.SetActive(false);
                PourPlantButton.gameObject.SetActive(false);
                GetRewardButton.gameObject.SetActive(true);
                break;
        }
    }

    public void SetBottomTextValue()
    {
        textElement.text = Language.Get("MyGarden." + Origin.Id, "Journal");
    }

    /// <summary>
    /// Нажатие на кнопку полить цветок
    /// </summary>
    public void OnButtonPourPlantClick()
    {
        PlantElement plant = Origin as PlantElement;
        if (plant != null)
        {
            // If the server time is unreliable, PourPlantation changes nothing, so the redraw
            // below shows the unchanged state.
            GameController.Instance.Plantation.PourPlantation(plant, GameController.Instance.Plantation.GetPlantationById(Origin.Id));

            ShowProgressIcon(plant.currentPourState);
        }
    }

    /// <summary>
    /// Нажатие на кнопку забрать награду
    /// </summary>
    private void OnButtonTakeRewardClick()
    {
        PlantElement plant = Origin as PlantElement;
        if (plant != null)
        {
            // TakeReward resets the pour count only when its popup closes, so right after this
            // call the icon still shows GetReward.
            GameController.Instance.Plantation.TakeReward(plant, GameController.Instance.Plantation.GetPlantationById(Origin.Id));

            ShowProgressIcon(plant.currentPourState);
        }
    }

    public override void OnIconSkinClick()
    {
        // Deselects the container's previously selected icon before selecting this one, so at most
        // one icon there is marked selected; outside a UIGardenContainer the icon is only marked.
        var container = ParentContainer as UIGardenContainer;
        if (container != null)
        {
            if (container.selectedPlantElement != null)
                container.selectedPlantElement.SetState(false);
            container.selectedPlantElement = this;
        }
        SetState(true);
    }

    public string GetInformationID()
    {
        return Origin.Id;
    }
}
