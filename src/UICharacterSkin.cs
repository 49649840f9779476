
/*
 * Wardrobe icon for a character skin. UpdateImage loads the skin sprite from the commonresources
 * asset bundle, sets the locked or unlocked visuals, and marks the icon active only when it
 * matches the container's current skin. Clicking an unlocked skin that is not current opens the
 * ChangeSkin confirmation popup. On accept, it applies the skin to the character named by Origin,
 * tracks the use in analytics, and records the skin as the container's current one. Every click
 * also makes this icon the selected one.
 */
using UnityEngine;

public class UICharacterSkin : UILockedObject
{
    public override void UpdateImage()
    {
        PhotoImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "CharacterSkins",
            Origin.SpriteName, "png", true);

        if (this.Origin.Unlocked)
        {
            this.PhotoImage.enabled = true;
            this.LockedSprite.SetActive(false);
            this.textElement.gameObject.SetActive(true);
            this.textElementWhenLocked.gameObject.SetActive(false);
            UIWardrobeContainer container = this.ParentContainer as UIWardrobeContainer;
            // The icon is reset to inactive, then set active only when it matches the container's
            // current skin.
            SetState(false);
            if (container != null && container.currentCharacterSkin != null && container.currentCharacterSkin == this.Origin)
            {
                SetState(true);
            }
        }
        else
        {
            this.LockedSprite.SetActive(true);
            this.ActiveSprite.SetActive(false);
            this.textElement.gameObject.SetActive(false);
            this.textElementWhenLocked.gameObject.SetActive(true);
            SetState(false);
        }

        SetBottomTextValue();
    }

    public override void OnIconSkinClick()
    {
        UIWardrobeContainer container = this.ParentContainer as UIWardrobeContainer;

        // Without a wardrobe container no popup opens, and the selection step below is skipped as
        // well.
        if (this.Origin.Unlocked && container != null && container.currentCharacterSkin != this.Origin)
        {
            UIMainController uiMainController = UIMainController.Instance;
            UISimplePopupWindow popupWindow = uiMainController.GetWindow<UISimplePopupWindow>("ChangeSkin");

            popupWindow.OpenPopup(x =>
            {
                if (x.CallbackType == PopupCallbackType.Accepted)
                {
                    CharacterSystem.BaseCharacter character = GameController.Instance.Characters.GetCharacterByName(this.Origin.ElementName);
                    if (character != null)
                    {
                        character.SetCharacterSkin(this.Origin.Id);
                        MonoSingleton<AnalyticsController>.Instance.TrackChallangeSkinUsed(this.Origin.Id);
                    }
                    // The container is updated even when no character matched the name.
                    container.currentCharacterSkin = (CharacterSkin)Origin;
                    container.RefreshSkinsText();
                }
            }, this.PhotoImage.sprite, Language.Get("JournalWardrope.ChangeSkin.Desc", "Journal"), Language.Get("JournalWardrope.ChangeSkin.Buttontext", "Journal"));
        }

        if (container != null && container.SelectedCharacterSkin != this)
        {
            container.SelectedCharacterSkin = this;
            container.SwitchAllSkinTabs(this);
        }
        // The icon is set active on every click, including clicks on locked skins.
        SetState(true);
    }

    public void SetBottomTextValue()
    {
        if (this.textElement == null || this.textElementWhenLocked == null)
            return;

        string str;
        // Locked skins read as unavailable, the active icon as applied, and others as available.
        // Both text elements receive the same string.
        if (!this.Origin.Unlocked)
        {
            str = Language.Get("JournalFriends.Unavailable.Name", "Journal");
        }
        else if (this.IsActive)
        {
            str = string.Format(Language.Get("AppliedSkin", "Journal"));
        }
        else
        {
            str = string.Format(Language.Get("JournalWardrope.ChangeSkin.Available", "Journal"));
        }
        this.textElement.text = str;
        this.textElementWhenLocked.text = str;
    }
}
