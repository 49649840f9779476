/*
 * Sets up one day cell. It chooses passed or unpassed visuals, in special or normal form, and
 * replays the check mark for the day just granted. It then sets the label and adds an icon for
 * each reward.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using TMPro;
using UnityEngine;

public class UIDailyBonusElement : UIObject<DailyBonusElement>
{
    public TextMeshProUGUI dayText;
    public RectTransform rewardsRoot;

    [SerializeField] private GameObject day, passedDay, specialDay, specialPassedDay;
    [SerializeField] private DG.Tweening.DOTweenAnimation checkMark, specialCheckMark;

    public void SetDayAndReward(bool status, int dayId, List<RewardData> rewards, bool isSpecialDay = false)
    {
        // This reduces to dayId == DailyBonusCounter. dayId here is the 1-based display number, so
        // the cell matching the counter is the reward just granted. Example: counter 6 makes the
        // dayId 5 cell "today"; a summary cell whose last day matches also qualifies.
        var isCurrentDay = dayId - 1 == StorageController.Instance.Progress.DailyBonusCounter - 1;

        if (isSpecialDay)
        {
            specialDay.SetActive(!status);
            specialPassedDay.SetActive(status);
            if (isCurrentDay)
            {
                if (status)
                {
                    // The check mark is scaled to zero before its "start" tween restarts. The
                    // animation plays only on today's cell and only once it is passed.
                    specialCheckMark.transform.localScale = Vector3.zero;
                    specialCheckMark.DORestartById("start");
                }
            }
        }
        else
        {
            day.SetActive(!status);
            passedDay.SetActive(status);
            if (isCurrentDay)
            {
                if (status)
                {
                    checkMark.transform.localScale = Vector3.zero;
                    checkMark.DORestartById("start");
                }
            }
        }
        if (!isCurrentDay)
        {
            dayText.text = string.Format(Language.Get("DailyBonus.Day", "Journal"), dayId);
        }
        else
        {
            dayText.text = Language.Get("DailyBonus.Today", "Journal");
        }

        foreach (var rewardData in rewards)
        {
            var rewardItem = rewardData;

            // The prefab name is the reward type name with "Booster" removed. Types without a
            // prefab get no icon.
            var rewardName = rewardItem.type.ToString().Replace("Booster", string.Empty);
            var prefab = ResourceManager.GetResource<GameObject>("RewardPrefabs", rewardName);
            if (prefab == null) continue;
            
            var item = Object.Instantiate(prefab).GetComponent<UIRewardItem>();
            item.SetReward(rewardItem);
            item.transform.SetParent(rewardsRoot, false);
        }
    }
}
