/*
 * Popup that shows a pet's picture and one reward item. On Continue it flies the reward from the
 * item's icon and closes when that animation ends. Closing reports Accepted to any pending
 * callback, stops the reward animation and sends the current coin total to open windows.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPetRewardPopup : UIPopupWindow
{
    [SerializeField] private Image _petImage;
    [SerializeField] private RectTransform _rewardRoot;

    private UIRewardItem _rewardItem;
    private BaseReward _reward;
    
    public override void OpenWindow()
    {
        base.OpenWindow();
    }

    public void SetData(PetAnimal petAnimal, BaseReward reward)
    {
        //Setup Pet
        var character = MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(petAnimal.ElementName);
        // The pet's default sprite name is replaced by the character's current skin, but only when
        // that character exists and its skin is non-empty.
        string imageName = petAnimal.SpriteName;
        if (character != null)
        {
            var skin = character.GetCurrentCharacterSkin();
            if (!string.IsNullOrEmpty(skin))
            {
                imageName = skin;
            }
        }

        _petImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance
            .GetBundleAssetByName<Sprite>("commonresources", imageName);
        
        //Setup Reward
        if (_rewardItem != null)
        {
            Destroy(_rewardItem.gameObject);
        }
        _reward = reward;
        
        var prefab = ResourceManager.GetResource<UIRewardItem>("RewardPrefabs", reward.GetUIPrefabName());
        _rewardItem = Instantiate(prefab, _rewardRoot, false);
        _rewardItem.SetReward(reward);
        _rewardItem.SetImageSize(new Vector2(80, 80));
        _rewardItem.SetTextSide(TextSide.Right);
    }

    public void OnContinueButtonClick()
    {
        // _reward is cleared after the first press, so presses while the animation runs do
        // nothing.
        if (_reward != null)
        {
            UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            gameWindow.RewardAnimation.PlayRewardAnimation(_reward, _rewardItem.iconRect, CloseWindow);
            _reward = null;
        }
    }

    public override void CloseWindow()
    {
        // The callback is cleared after use, so it fires once even if CloseWindow runs again.
        if (_callback != null)
        {
            _callback(new PopupCallbackParameters {CallbackType = PopupCallbackType.Accepted});
            _callback = null;
        }
        
        base.CloseWindow();
        
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        gameWindow.RewardAnimation.KillRewardAnimation();
        
        // Open windows get the current coin total so their coin labels catch up after the reward.
        UIMainController.Instance.NotifyActiveWindows(new UIEventsValueChangedArgs
        {
            eventType = UIEventType.CoinsUpdated,
            NewValue = MonoSingleton<GameController>.Instance.GetCoins()
        });
    }
}
