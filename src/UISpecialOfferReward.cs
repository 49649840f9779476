/*
 * Shows a reward amount through a serialized format string, and can hide the counter object for
 * single items.
 */
using System;
using TMPro;
using UnityEngine;

public class UISpecialOfferReward : MonoBehaviour
{
    [SerializeField] private GameObject _rewardAmountElement;
    [SerializeField] private TMP_Text _rewardTextElement;
    [SerializeField] private string fmtRewardAmount;
    [SerializeField] private bool _hideCounterForSingle;

    public void SetAmount(int amount)
    {
        if (_rewardAmountElement)
        {
            // With _hideCounterForSingle the counter shows only for amounts above 1 (1 hides it, 2
            // shows it); without the flag it is always shown. A missing counter object is skipped.
            _rewardAmountElement.SetActive(!_hideCounterForSingle || amount > 1);
        }
        
        _rewardTextElement.text = String.Format(fmtRewardAmount, amount);
    }

    public void SetText(String text)
    {
        _rewardTextElement.text = text;
    }
}
