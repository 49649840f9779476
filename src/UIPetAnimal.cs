/*
 * A pet card in the journal: it draws the pet's sprite, switches between locked and unlocked
 * visuals, and shows the feeding-state icons with the feed and reward buttons. UpdateImage is the
 * main refresh path. It picks the sprite, sets the lock visuals, unlocks the default skin, shows
 * the state icon and the skin button, and finally writes the bottom text. Update fills the timer
 * bar every frame while the pet is between meals. Clicking the icon makes this card the selection
 * in its parent UIPetsContainer, which deselects the other cards and rewrites the title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPetAnimal : UILockedObject, IInformative
{
    public GameObject NeedEatIcon;
    public GameObject GetRewardIcon;
    public GameObject BetweenEatIcon;
    public Image TimerLineImage;
    public Button GetRewardButton;
    public Button FeedPetButton;
    public Button setSkinsButton;

    private bool isActive = false;

    public void Update()
    {
        // Origins that are not PetAnimal, or are null, skip the timer. Image.fillAmount clamps to
        // 0..1, so remainingTimeForNextEat is shown as a fraction of the bar.
        var pa = Origin as PetAnimal;
        if (pa != null && pa.CurrentEatState == PetAnimal.EatState.BetweenEating)
            TimerLineImage.fillAmount = pa.remainingTimeForNextEat;
    }
    
    private void PCharOnOnEatStateChange(PetAnimal.EatState state)
    {
        ShowProgressIcon(state);
    }

    public override void UpdateImage()
    {
        // A direct cast, so this throws if the named character exists but is not a PetCharacter; a
        // null lookup passes through to the check below.
        var pChar =
            (PetCharacter) MonoSingleton<GameController>.Instance.Characters.GetCharacterByName(Origin.ElementName);
        // The saved skin is used only when the character has more than one skin and a current skin
        // name is set; otherwise the origin's default sprite is shown.
        if (pChar != null && pChar.Skins != null && pChar.Skins.Count > 1)
        {
            if (!string.IsNullOrEmpty(pChar.GetCurrentCharacterSkin()))
                ChangeSprite(pChar.GetCurrentCharacterSkin());
            else
                ChangeSprite(Origin.SpriteName);
        }
        else
        {
            ChangeSprite(Origin.SpriteName);
        }

        if (Origin.Unlocked)
        {
            PhotoImage.enabled = true;
            LockedSprite.SetActive(false);
            textElement.gameObject.SetActive(true);
            textElementWhenLocked.gameObject.SetActive(false);

            var pChar2 = Origin as PetAnimal;
            if (pChar2 != null)
            {
                // This runs before the skin count below, so any skin it unlocks is included in
                // that count.
                MonoSingleton<GameController>.Instance.MyPets.UnlockDefaultSkin(pChar2);
                ShowProgressIcon(pChar2.CurrentEatState);
                // The button is shown only when two or more skins are unlocked. Nothing here hides
                // it again, so once shown it stays active on later refreshes.
                if (GetUnlockedSkinsCount(pChar2) > 1)
                {
                    setSkinsButton.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            textElement.gameObject.SetActive(false);
            textElementWhenLocked.gameObject.SetActive(true);
            LockedSprite.SetActive(true);
            // In the locked branch PhotoImage is left as it is and only the lock overlay is turned
            // on.
            ActiveSprite.SetActive(false);
        }

        SetBottomTextValue();
    }
    
    private int GetUnlockedSkinsCount(PetAnimal pet)
    {
        var list = MonoSingleton<GameController>.Instance.MagicBox.GetAllPetSkins();
        return list.Count(x=> x.ElementName.Equals(Origin.ElementName) && x.Unlocked);
    }
    
    private void ShowProgressIcon(PetAnimal.EatState state)
    {
        // Each known state shows exactly one of the three icons. The feed button appears only in
        // NeedEat and the reward button only in GetReward; any other state hides everything.
        switch (state)
        {
            case PetAnimal.EatState.BetweenEating:
                BetweenEatIcon.SetActive(true);
                NeedEatIcon.SetActive(false);
                GetRewardIcon.SetActive(false);
                GetRewardButton.gameObject.SetActive(false);
                FeedPetButton.gameObject.SetActive(false);
                break;
            case PetAnimal.EatState.NeedEat:
                BetweenEatIcon.SetActive(false);
                NeedEatIcon.SetActive(true);
                GetRewardIcon.SetActive(false);
                GetRewardButton.gameObject.SetActive(false);
                FeedPetButton.gameObject.SetActive(true);
                break;
            case PetAnimal.EatState.GetReward:
                BetweenEatIcon.SetActive(false);
                NeedEatIcon.SetActive(false);
                GetRewardIcon.SetActive(true);
                GetRewardButton.gameObject.SetActive(true);
                FeedPetButton.gameObject.SetActive(false);
                break;
            default:
                BetweenEatIcon.SetActive(false);
                NeedEatIcon.SetActive(false);
                GetRewardIcon.SetActive(false);
                GetRewardButton.gameObject.SetActive(false);
                FeedPetButton.gameObject.SetActive(false);
                break;
        }
    }
    
    public override void OnIconSkinClick()
    {
        var container = ParentContainer as UIPetsContainer;
        // Re-clicking the selected card skips the tab switch, but the title and state below are
        // still refreshed.
        if (container != null && container.SelectedPetElement != this)
        {
            container.SelectedPetElement = this;
            container.SwitchAllPetTabs(this);
        }

        if (container != null)
        {
            var pet = Origin as PetAnimal;
            if(pet != null)
                container.ChangeTitleText(string.Format(
                    Language.Get("PetsTabText." + pet.ElementName, "Journal"), MonoSingleton<GameController>.Instance.MyPets.GetTimeBetweenEating(pet), pet.EatingCount));
        }
        
        // This runs after SwitchAllPetTabs has turned the other cards off, so only this card is
        // left active.
        SetState(true);
    }
    
    public void SetBottomTextValue(){
        
        if (textElement == null || textElementWhenLocked == null)
            return;
        string temp;
        // Priority order: applied-skin text, then locked, then already obtained (Available), else
        // the pet's own name key.
        if (isActive)
        {
            temp = String.Format(Language.Get("AppliedSkin","Journal"));
        }
        else
        {
            if (!Origin.Unlocked)
                temp = Language.Get("JournalFriends.Unavailable.Name", "Journal");
            else if (Origin.Available)
                temp = String.Format(Language.Get("PetTab.AlreadyGet", "Common"));
            else
                temp = Language.Get(Origin.ElementName, "Journal");
        }
        // Both labels get the same string, so whichever one the lock state made visible shows it.
        textElementWhenLocked.text = temp;
        textElement.text = temp;
    }

    public string GetInformationID()
    {
        return Origin.Id;
    }

    public void ChangeSprite(string spriteName)
    {
        // The sprite is loaded by name from the "commonresources" asset bundle.
        PhotoImage.sprite =
            MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<Sprite>("commonresources",
                spriteName, true);
    }
    
    public void OnButtonFeedPetClick()
    {
        var pet = Origin as PetAnimal;
        if (pet != null)
        {
            MonoSingleton<GameController>.Instance.MyPets.FeedPet(pet);
        }
        
        // The icons are refreshed straight after feeding, so the card reflects the new state at
        // once.
        ShowProgressIcon(pet.CurrentEatState);
    }

    public void OnButtonTakeRewardClick()
    {
        var pet = Origin as PetAnimal;
        if (pet != null)
        {
            MonoSingleton<GameController>.Instance.MyPets.TakePetReward(pet);
        }
    }

    public void OpenCustomizeSkinsWindow()
    {
        var popUp = UIMainController.Instance.GetWindow<UISkinCustomizePopUp>("SkinCustomizePopUp");
        
        // Origin is cast directly, so a non-pet origin throws here. The card itself is passed so
        // the popup can refer back to it.
        popUp.SetData(GetUnlockedSkins((PetAnimal)Origin), this);
        popUp.OpenPopup(x => { });
    }
    
    private IEnumerable<CharacterSkin> GetUnlockedSkins(PetAnimal pet)
    {
        var list = MonoSingleton<GameController>.Instance.MagicBox.GetAllPetSkins();
        // Where is deferred, so the skin filter runs when the popup enumerates the result, not
        // here.
        return list.Where(x=> x.ElementName.Equals(Origin.ElementName) && x.Unlocked);
    }
}
