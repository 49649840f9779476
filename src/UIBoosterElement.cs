/*
 * Refreshes a booster button from GameController state. A locked booster shows only its lock; an
 * unlocked one shows the plus sign and either its count or a selection mark.
 */
using TMPro;
using UnityEngine;

public class UIBoosterElement : MonoBehaviour
{
    public BoosterType boosterType;

    public TMP_Text countTextElement;

    public GameObject goLocked;
    public GameObject goPlus;
    public GameObject goCounter;
    public GameObject goMark;
    public GameObject boosterImage; 

    public void UpdateElement()
    {
        int boosterCount = GameController.Instance.GetBoosterCount(this.boosterType);
        bool isBoosterSelected = GameController.Instance.IsBoosterSelected(this.boosterType);
        bool isLocked = GameController.Instance.IsBoosterLocked(this.boosterType);

        boosterImage.SetActive(!isLocked);
        goLocked.SetActive(isLocked);
        goPlus.SetActive(!isLocked);
        // The counter shows only for unlocked, owned, unselected boosters, and the mark only for
        // unlocked, owned, selected ones. With a count of zero, neither is shown.
        goCounter.SetActive(!isLocked && boosterCount > 0 && !isBoosterSelected);
        goMark.SetActive(isLocked || boosterCount <= 0 ? false : isBoosterSelected);
        // The count text is written only when the counter is visible.
        if (!isLocked && boosterCount > 0 && !isBoosterSelected)
        {
            countTextElement.text = boosterCount.ToString();
        }
    }
}
