/*
 * Shows one reward by switching on the matching object among the serialized reward objects, keyed
 * by each GameObject's name. The name lookup is built lazily on the first SetData call. Continue
 * and Escape both close the popup as Accepted.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMainRewardWindow : UIPopupWindow
{
    [SerializeField]
    private GameObject[] _rewards;
    private Dictionary<string, GameObject> _rewardsDict = new Dictionary<string, GameObject>();

    void Init()
    {
        for (int i = 0; i < _rewards.Length; i++)
        {
            // With duplicate names, the first object in the array wins and later ones are never
            // shown.
            if(!_rewardsDict.ContainsKey(_rewards[i].name))
            {
                _rewardsDict.Add(_rewards[i].name, _rewards[i]);
            }
        }
    }

    public void SetData(BaseReward reward)
    {
        // If _rewards is empty, the dictionary stays empty and Init simply runs again on each
        // call.
        if (_rewardsDict.Count == 0)
        {
            Init();
        }

        foreach (KeyValuePair<string, GameObject> keyValue in _rewardsDict)
        {
            keyValue.Value.SetActive(false);
        }

        // With no matching name, every reward object stays hidden.
        if (_rewardsDict.ContainsKey(reward.GetUIPrefabName()))
        {
            UIRewardItem item = _rewardsDict[reward.GetUIPrefabName()].GetComponent<UIRewardItem>();
            item.SetReward(reward);
            _rewardsDict[reward.GetUIPrefabName()].SetActive(true);
        }
    }

    public void OnContinueButtonClick()
    {
        CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted});
    }

    public override void TryCloseWindowByEscapeButton()
    {
        OnContinueButtonClick();
    }
}
