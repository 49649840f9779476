/*
 * Lists every plant element as a UIPlantElement icon in a horizontal scroll view. UpdateContainer
 * adds icons for plants not yet present, refreshes each one and selects the first. It also shows
 * the arrow buttons once more than four plants exist, and the arrows scroll by 0.3 of the
 * normalized range.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Контейнер в который добавляются все цветы сада
/// </summary>
public class UIGardenContainer : UIContainerWithPool<UILockedObject, BaseLockedObject>
{
    public GameObject arrows;
    public ScrollRect scrollRect;
    [HideInInspector]
    public UIPlantElement selectedPlantElement;

    private float _horNormPosStep = .3f;
    #region abstract

    /// <summary>
    /// Elements are keyed by the plant's Id.
    /// </summary>
    protected override string GetKey(BaseLockedObject origin)
    {
        return origin.Id;
    }

    #endregion

    public void UpdateContainer()
    {
        var plants = GameController.Instance.MagicBox.GetAllPlantElements();
        bool firstIconFlag = true;
        uint plantCount = 0;
        foreach (var plant in plants)
        {
            if (!Contains(plant))
            {
                Add(plant, false);
            }
            var plantIcon = (UIPlantElement)GetByOrigin(plant);
            plantIcon.ParentContainer = this;
            plantIcon.Init();
            plantIcon.UpdateImage();
            if (firstIconFlag)
            {
                plantIcon.OnIconSkinClick();
                firstIconFlag = false;
            }
            // Example: with five plants the counter reaches 5 on the fifth one and the arrows are
            // activated; this method only ever turns them on.
            if (++plantCount > 4)
                arrows.SetActive(true);
        }
    }

    public void RefreshUIPlantElementIcon(PlantElement plant)
    {
        var plantIcon = (UIPlantElement)GetByOrigin(plant);
        plantIcon.UpdateImage();
    }

    public void MoveSkinsLeft()
    {
        // Example: from 0.2, one left step gives -0.1, which is clamped to 0.
        scrollRect.horizontalNormalizedPosition = Mathf.Clamp(scrollRect.horizontalNormalizedPosition -= _horNormPosStep, 0, 1);
    }

    public void MoveSkinsRight()
    {
        // Example: from 0.9, one right step gives 1.2, which is clamped to 1.
        scrollRect.horizontalNormalizedPosition = Mathf.Clamp(scrollRect.horizontalNormalizedPosition += _horNormPosStep, 0, 1);
    }
}
