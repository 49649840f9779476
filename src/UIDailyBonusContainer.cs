/*
 * Fills the daily bonus scroll view with one cell per configured day, plus a summary cell per set
 * showing that set's last reward. Cells are marked passed against DailyBonusCounter. After a 0.2
 * second delay the view scrolls to the current circle. The arrow buttons step the scroll position,
 * and the scroll callback shows or hides each arrow by position.
 */
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyBonusContainer : UIContainer<UIDailyBonusElement, DailyBonusElement>
{
    public ScrollRect scrollRect;
    public GameObject leftArrow;
    public GameObject rightArrow;
    [Range(0, 1)]
    public float horNormPosStep = 0.25f;

    protected override string GetKey(DailyBonusElement origin)
    {
        return origin.dayId.ToString();
    }

    public void UpdateContainer(DailyBonusData data)
    {
        var currDay = StorageController.Instance.Progress.DailyBonusCounter;
        var currCircle = GameController.Instance.DailyBonus.currentCircle;
        // Summary cells get keys starting at maxDayCount and counting up, e.g. 25, 26, 27, apart
        // from day ids below that cap.
        var allWeeksAmount = data.maxDayCount;
        var passedWeeks = 0;

        foreach (var set in data.sets)
        {
            foreach (var setBonus in set.bonus)
            {
                var newData = new DailyBonusElement
                {
                    dayId = setBonus.dayId,
                };
                var item = Add(newData, false);
                // A day counts as passed when its dayId is below the counter. It shows dayId + 1,
                // and every circleStep-th day is special: with circleStep 5 those are dayIds 4, 9
                // and 14.
                item.SetDayAndReward(newData.dayId < currDay, newData.dayId + 1, setBonus.rewards, (setBonus.dayId + 1) % data.circleStep == 0);

            }
            var newData2 = new DailyBonusElement
            {
                dayId = allWeeksAmount++,
            };
            var item2 = Add(newData2, true);
            // The summary cell is passed when the set's index is below counter / circleStep.
            // Example: counter 7, circleStep 5 marks only the first set's cell. Each set needs at
            // least one bonus entry, since the last one is read here.
            item2.SetDayAndReward(passedWeeks++ < currDay / data.circleStep, set.bonus[set.bonus.Count - 1].dayId + 1, set.bonus[set.bonus.Count - 1].rewards, true);
        }
        
        InvokeHelper.Invoke(() =>
        {
            SetScrollViewPos(currCircle, data.circleStep);
        }, 0.2f);
    }
    
    void SetScrollViewPos(int currCircle, int circleStep)
    {
        // Example: circle 2 with circleStep 5 scrolls to 2 / 4 = 0.5; circle 0 or below scrolls to
        // 0.
        scrollRect.horizontalNormalizedPosition =
            currCircle <= 0 ? 0f : ((float) currCircle / (float) (circleStep - 1));
    }
    
    public void ClearAllItems()
    {
        Clear();
    }

    public void MoveScrollRectLeft()
    {
        // Steps by horNormPosStep, clamped to the 0 to 1 range.
        scrollRect.horizontalNormalizedPosition = Mathf.Clamp(scrollRect.horizontalNormalizedPosition -= horNormPosStep, 0.0f, 1.0f);
    }

    public void MoveScrollRectRight()
    {
        scrollRect.horizontalNormalizedPosition = Mathf.Clamp(scrollRect.horizontalNormalizedPosition += horNormPosStep, 0.0f, 1.0f);
    }

    void CheckForArrowAvailability(float value)
    {
        // Near either end only the arrow pointing back into the list is shown; between the ends
        // both are.
        if (value > 0.99f)
        {
            rightArrow.SetActive(false);
            leftArrow.SetActive(true);
        }
        else if (value < 0.01f)
        {
            rightArrow.SetActive(true);
            leftArrow.SetActive(false);
        }
        else
        {
            rightArrow.SetActive(true);
            leftArrow.SetActive(true);
        }
    }

    public void ScrollRectChanges(Vector2 vec)
    {
        CheckForArrowAvailability(vec.x);
    }
}
