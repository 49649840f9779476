/*
 * Turns stored harvest counts into boosters. Init snapshots the plant counts one booster type
 * needs, wires the shared add, subtract and craft buttons to that type's handlers, and shows the
 * matching cost views. The add and subtract handlers move a craft quantity within 1..99 and within
 * the stored counts. The craft handler deducts that quantity from the plant elements, grants and
 * selects the booster, closes the buy window and hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CraftBoosterLogic : MonoBehaviour
{
    public Button craftB;

    /// <summary>
    /// Serialized working copies that start equal to the stored counts, drop by one on each
    /// accepted add step and rise by one on each accepted subtract step.
    /// </summary>
    [SerializeField]
    private int _tempWatermelonCount;
    [SerializeField]
    private int _tempPumpkinCount;
    [SerializeField]
    private int _tempFruitsCount;

    /// <summary>
    /// Snapshot of each plant's currentRewardCount, taken in Init and again after a craft; the add
    /// and subtract checks compare the quantity against these.
    /// </summary>
    private int _watermelonCount;
    private int _pumpkinCount;
    private int _fruitsCount;

    /// <summary>
    /// Quantity to craft, kept in 1..99 by the Mathf.Clamp calls and set back to 1 by Init and
    /// after each craft.
    /// </summary>
    public int tempCraftCount;

    public UICraftElement watermelon;
    public UICraftElement dynamiteAndLightening;
    public UICraftElement lightening;

    /// <summary>
    /// Must run before the buttons are used, since it sets the counts and attaches the handlers,
    /// in place of those that an earlier Init attached. A missing or locked watermelon element, a
    /// missing second plant, or an unhandled booster type leaves the panel hidden.
    /// </summary>
    public void Init(BoosterType boosterType, Button addB, Button substractB)
    {
        tempCraftCount = 1;

        craftB.onClick.RemoveAllListeners();
        addB.onClick.RemoveListener(AddWatermelonCraft);
        addB.onClick.RemoveListener(AddDynamiteAndLighteningCraft);
        addB.onClick.RemoveListener(AddLighteningCraft);
        substractB.onClick.RemoveListener(SubstractWatermelonCraft);
        substractB.onClick.RemoveListener(SubstractDynamiteAndLighteningCraft);
        substractB.onClick.RemoveListener(SubstractLighteningCraft);

        PlantElement plantElement = GameController.Instance.MagicBox.GetPlantElementByName(plantElementId: "Watermelon");

        // Every booster costs watermelon, so without an unlocked watermelon element nothing can be
        // crafted.
        if (plantElement == null || !plantElement.Unlocked)
        {
            gameObject.SetActive(value: false);
            return;
        }

        _tempWatermelonCount = _watermelonCount = plantElement.currentRewardCount;

        switch (boosterType)
        {
            case BoosterType.TwoBombs:
                addB.onClick.AddListener(AddWatermelonCraft);
                substractB.onClick.AddListener(SubstractWatermelonCraft);
                craftB.onClick.AddListener(CraftWatermelon);
                watermelon.RefreshText(_watermelonCount, tempCraftCount);
                watermelon.gameObject.SetActive(value: true);
                // Craft starts disabled when there is no watermelon at all.
                craftB.interactable = _tempWatermelonCount <= 0 ? false : true;
                gameObject.SetActive(value: true);
                break;
            case BoosterType.DynamiteAndLightning:

                PlantElement pumpkinElement = GameController.Instance.MagicBox.GetPlantElementByName(plantElementId: "Pumpkin");

                if (pumpkinElement == null)
                {
                    gameObject.SetActive(value: false);
                    return;
                }

                _tempPumpkinCount = _pumpkinCount = pumpkinElement.currentRewardCount;

                addB.onClick.AddListener(AddDynamiteAndLighteningCraft);
                substractB.onClick.AddListener(SubstractDynamiteAndLighteningCraft);
                craftB.onClick.AddListener(CraftDynamiteAndLightening);
                watermelon.RefreshText(_watermelonCount, tempCraftCount);
                dynamiteAndLightening.RefreshText(_pumpkinCount, tempCraftCount);
                watermelon.gameObject.SetActive(value: true);
                dynamiteAndLightening.gameObject.SetActive(value: true);
                craftB.interactable = (_tempWatermelonCount <= 0 || _tempPumpkinCount <= 0) ? false : true;
                gameObject.SetActive(value: true);
                break;
            case BoosterType.Lightning:

                PlantElement fruitTree = GameController.Instance.MagicBox.GetPlantElementByName(plantElementId: "FruitTree");

                if (fruitTree == null)
                {
                    gameObject.SetActive(value: false);
                    return;
                }

                _tempFruitsCount = _fruitsCount = fruitTree.currentRewardCount;

                addB.onClick.AddListener(AddLighteningCraft);
                substractB.onClick.AddListener(SubstractLighteningCraft);
                craftB.onClick.AddListener(CraftLightening);
                watermelon.RefreshText(_watermelonCount, tempCraftCount);
                lightening.RefreshText(_fruitsCount, tempCraftCount);
                watermelon.gameObject.SetActive(value: true);
                lightening.gameObject.SetActive(value: true);
                craftB.interactable = (_tempWatermelonCount <= 0 || _tempFruitsCount <= 0) ? false : true;
                gameObject.SetActive(value: true);
                break;
            default:
                gameObject.SetActive(value: false);
                break;
        }
    }

    /// <summary>
    /// Raises the quantity by one and accepts the step only while the working count is positive and
    /// the new quantity fits the stored count. With 3 watermelons: 1→2 (working 3→2), then 2→3
    /// (working 2→1), then 4 exceeds 3, so craft is disabled.
    /// </summary>
    public void AddWatermelonCraft()
    {
        tempCraftCount = Mathf.Clamp(tempCraftCount + 1, 1, 99);

        if (_tempWatermelonCount > 0 && tempCraftCount <= _watermelonCount)
        {
            _tempWatermelonCount--;
            watermelon.RefreshText(_watermelonCount, tempCraftCount);
            craftB.interactable = true;
        }
        else
        {
            craftB.interactable = false;
        }
    }

    /// <summary>
    /// Works like the watermelon step, but the pumpkin count must allow it too; both working counts
    /// drop together so they stay in step.
    /// </summary>
    public void AddDynamiteAndLighteningCraft()
    {
        bool canCraft = false;
        tempCraftCount = Mathf.Clamp(tempCraftCount + 1, 1, 99);

        if (_tempWatermelonCount > 0 && tempCraftCount <= _watermelonCount)
        {
            canCraft = true;
        }

        if (canCraft && _tempPumpkinCount > 0 && tempCraftCount <= _pumpkinCount)
        {
            _tempWatermelonCount--;
            _tempPumpkinCount--;
            watermelon.RefreshText(_watermelonCount, tempCraftCount);
            dynamiteAndLightening.RefreshText(_pumpkinCount, tempCraftCount);
            craftB.interactable = true;
        }
        else
        {
            craftB.interactable = false;
        }
    }

    /// <summary>
    /// Follows the pumpkin variant, with fruit as the second cost.
    /// </summary>
    public void AddLighteningCraft()
    {
        tempCraftCount = Mathf.Clamp(tempCraftCount + 1, 1, 99);
        bool canCraft = false;
        if (_tempWatermelonCount > 0 && tempCraftCount <= _watermelonCount)
        {
            canCraft = true;
        }

        if (canCraft && _tempFruitsCount > 0 && tempCraftCount <= _fruitsCount)
        {
            _tempWatermelonCount--;
            _tempFruitsCount--;
            watermelon.RefreshText(_watermelonCount, tempCraftCount);
            lightening.RefreshText(_fruitsCount, tempCraftCount);
            craftB.interactable = true;
        }
        else
        {
            craftB.interactable = false;
        }
    }

    /// <summary>
    /// The clamp keeps the quantity at 1 or more, so the positive check always passes. A step is
    /// accepted when the quantity fits the stored count: it gives back one working unit and
    /// re-enables craft. From the rejected 4 above, the quantity goes to 3 and the working count
    /// 1→2.
    /// </summary>
    public void SubstractWatermelonCraft()
    {
        tempCraftCount = Mathf.Clamp(tempCraftCount - 1, 1, 99);

        if (tempCraftCount > 0 && tempCraftCount <= _watermelonCount)
        {
            _tempWatermelonCount++;
            watermelon.RefreshText(_watermelonCount, tempCraftCount);
            craftB.interactable = true;
        }
    }

    public void SubstractDynamiteAndLighteningCraft()
    {
        tempCraftCount = Mathf.Clamp(tempCraftCount - 1, 1, 99);

        // Both stored counts must cover the new quantity before either working count is raised.
        if (tempCraftCount > 0 && tempCraftCount <= _watermelonCount && tempCraftCount <= _pumpkinCount)
        {
            _tempWatermelonCount++;
            _tempPumpkinCount++;
            watermelon.RefreshText(_watermelonCount, tempCraftCount);
            dynamiteAndLightening.RefreshText(_pumpkinCount, tempCraftCount);
            craftB.interactable = true;
        }
    }

    public void SubstractLighteningCraft()
    {
        tempCraftCount = Mathf.Clamp(tempCraftCount - 1, 1, 99);

        if (tempCraftCount > 0 && tempCraftCount <= _watermelonCount && tempCraftCount <= _fruitsCount)
        {
            _tempWatermelonCount++;
            _tempFruitsCount++;
            watermelon.RefreshText(_watermelonCount, tempCraftCount);
            lightening.RefreshText(_fruitsCount, tempCraftCount);
            craftB.interactable = true;
        }
    }

    public void CraftWatermelon()
    {
        // The compound assignment writes the reduced total back into the plant element, then
        // copies it into both counters. With 5 stored and a quantity of 2, all three become 3.
        _tempWatermelonCount = _watermelonCount = GameController.Instance.MagicBox.GetPlantElementByName(plantElementId: "Watermelon").currentRewardCount -= tempCraftCount;

        // Craft stays enabled only while some watermelon remains after the deduction.
        craftB.interactable = _tempWatermelonCount <= 0 ? false : true;

        RefreshBoosterWindow(boosterType: BoosterType.TwoBombs);
    }

    public void CraftDynamiteAndLightening()
    {
        _tempWatermelonCount = _watermelonCount = GameController.Instance.MagicBox.GetPlantElementByName(plantElementId: "Watermelon").currentRewardCount -= tempCraftCount;
        _tempPumpkinCount = _pumpkinCount = GameController.Instance.MagicBox.GetPlantElementByName(plantElementId: "Pumpkin").currentRewardCount -= tempCraftCount;

        // Stays enabled only when both crops have some left over.
        craftB.interactable = (_tempWatermelonCount <= 0 || _tempPumpkinCount <= 0) ? false : true;

        RefreshBoosterWindow(boosterType: BoosterType.DynamiteAndLightning);
    }

    public void CraftLightening()
    {
        _tempWatermelonCount = _watermelonCount = GameController.Instance.MagicBox.GetPlantElementByName(plantElementId: "Watermelon").currentRewardCount -= tempCraftCount;
        _tempFruitsCount = _fruitsCount = GameController.Instance.MagicBox.GetPlantElementByName(plantElementId: "FruitTree").currentRewardCount -= tempCraftCount;

        craftB.interactable = (_tempWatermelonCount <= 0 || _tempFruitsCount <= 0) ? false : true;

        RefreshBoosterWindow(boosterType: BoosterType.Lightning);
    }

    /// <summary>
    /// Shared finish for the three craft handlers. It refreshes the buy window's count, grants
    /// tempCraftCount boosters of the given type and selects that type, then closes the window with
    /// a Skip callback that carries the quantity.
    /// </summary>
    private void RefreshBoosterWindow(BoosterType boosterType)
    {
        UIBuyBoosterWindow boosterWindow = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>(key: "BuyBooster");

        boosterWindow.RefreshCount();

        GameController.Instance.AddBooster(type: boosterType, amount: tempCraftCount);
        GameController.Instance.SelectBooster(type: boosterType);

        boosterWindow.CloseWindow(popupCallbackParameters: new PopupCallbackParameters { CallbackType = PopupCallbackType.Skip, CustomData = tempCraftCount });

        // Hides this panel and its cost views before the quantity is reset.
        DeInit();

        // The reset comes after the booster grant and the callback have used the quantity, so they
        // receive the crafted amount rather than 1.
        tempCraftCount = 1;

        // All three views are refreshed; counts for plants this booster did not use keep their
        // last snapshot.
        watermelon.RefreshText(_watermelonCount, tempCraftCount);
        dynamiteAndLightening.RefreshText(_pumpkinCount, tempCraftCount);
        lightening.RefreshText(_fruitsCount, tempCraftCount);
    }

    public void DeInit()
    {
        // Skipped when the panel is already inactive in the hierarchy, so the cost views then keep
        // their current visibility.
        if (gameObject.activeInHierarchy)
        {
            watermelon.gameObject.SetActive(value: false);
            dynamiteAndLightening.gameObject.SetActive(value: false);
            lightening.gameObject.SetActive(value: false);
            gameObject.SetActive(value: false);
        }
    }
}
