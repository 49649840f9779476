/*
 * Offers to skip a quest's wait timer. The short OpenPopup picks localized texts and hands them to
 * the full overload. That overload opens the base popup, keeps the quest, starts a UIUpdater that
 * refreshes the remaining time and skip price, and spawns the quest's speed-up character under
 * characterImageRoot. Accepting asks the quest to skip; if that fails, the bank opens on its
 * offers tab and this popup stays open.
 */
using System;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.Purchasing;
using TMPro;

public class UISpeedUpPopup : UIPopupWindow
{
    public TMP_Text titleTextElement;
    public TMP_Text descriptionTextElement;
    public TMP_Text timerTextElement;
    public TMP_Text buttonTextElement;
    public TMP_Text skipPriceTextElement;
    public UIUpdater timerUpdater;
    public Transform characterImageRoot;

    private Quest _targetQuest;

    private GameObject _goCharacterImage;

    public void OpenPopup(System.Action<PopupCallbackParameters> callback, Quest targetQuest)
    {
        var titleText = string.Format("{0}.SpeedUpPopup.Title", targetQuest.Id);
        // Quest-specific keys take priority. A quest with Id Q7 looks up Q7.SpeedUpPopup.Title in
        // Quests and otherwise falls back to the Common title; the description follows the same
        // rule.
        var titleTextLocalized = Language.Has(titleText, "Quests") ? Language.Get(titleText, "Quests") : Language.Get("SpeedUpPopup.Title", "Common");
        
        var descriptionText = string.Format("{0}.SpeedUpPopup.Text", targetQuest.Id);
        var descriptionTextLocalized = Language.Has(descriptionText, "Quests") ? Language.Get(descriptionText, "Quests") : Language.Get("SpeedUpPopup.Text", "Common");
        
        // Button text always comes from Common.
        var fakeText = Language.Get("SpeedUpPopup.ButtonText", "Common");
        
        OpenPopup(callback, targetQuest, titleTextLocalized, descriptionTextLocalized, fakeText);
    }

    public void OpenPopup(System.Action<PopupCallbackParameters> callback, Quest targetQuest, string titleText, string descriptionText, string buttonText)
    {
        OpenPopup(callback);

        _targetQuest = targetQuest;

        titleTextElement.text = titleText;
        descriptionTextElement.text = descriptionText;
        buttonTextElement.text = buttonText;

        timerUpdater.StartUpdater(UpdateTimer);
        UpdateCharacterImage();
    }

    public void OnAcceptButtonClick()
    {
        var skipResult = _targetQuest.SkipTimer();

        if (skipResult)
        {
            CloseWindow(new PopupCallbackParameters
            {
                CallbackType = PopupCallbackType.Accepted
            });
        }
        else
        {
            var window = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            window.OpenPopup(x => {});
            window.OnOffersTabClick();
        }

    }
    
    private void UpdateTimer()
    {
        var remainingTime = _targetQuest.GetRemainingTime();
        // At zero or below, the last shown time stays, while the skip price is still refreshed on
        // every tick.
        if (remainingTime > 0)
        {
            timerTextElement.text = TextUtils.SecondsToText(remainingTime);
        }

        var skipPrice = _targetQuest.GetSkipPrice();
        skipPriceTextElement.text = skipPrice.ToString();
    }

    private void UpdateCharacterImage()
    {
        // The previous image is removed in every case, so a quest without a speed-up character, or
        // with a missing asset, shows none.
        if (string.IsNullOrEmpty(_targetQuest.SpeedupCharacter))
        {
            RemovePreviousCharacterImage();
            return;
        }
        
        RemovePreviousCharacterImage();
        
        var creatureAsset = ResourceManager.GetDialogunAsset<GameObject>(_targetQuest.SpeedupCharacter);
        if (creatureAsset == null)
        {
            return;
        }

        _goCharacterImage = Instantiate(creatureAsset);
        // With worldPositionStays false, the prefab keeps its local position, rotation and scale
        // relative to the new parent.
        _goCharacterImage.transform.SetParent(characterImageRoot, false);

        SetCharacterImageDirty();
    }

    private void RemovePreviousCharacterImage()
    {
        if (_goCharacterImage != null)
        {
            Destroy(_goCharacterImage);
            _goCharacterImage = null;
        }
    }

    private void SetCharacterImageDirty()
    {
        // Turning the root off and on sends OnDisable and OnEnable to it and its active children,
        // the new image included, and leaves the root active.
        characterImageRoot.gameObject.SetActive(false);
        characterImageRoot.gameObject.SetActive(true);
    }
}
