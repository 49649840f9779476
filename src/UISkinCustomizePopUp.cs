/*
 * Lets the player cycle through a character's skins and apply one. SetData numbers the skins from
 * 0 in the given order and starts at the character's current skin. The next and previous methods
 * move that index with wraparound, and ApplyChoseSkin saves the choice to the character and the
 * pet view. CloseWindow clears the index map, so each SetData needs a close before the next, or
 * Add meets duplicate keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UISkinCustomizePopUp : UIPopupWindow
{
    public Image skinImg;
    private Dictionary<int,string> skinIds = new Dictionary<int, string>();
    private string _currentSkinId;
    private int _currentSkin;
    private string _currentCharacterName;
    private UILockedObject uiObj;
    
    
    public void SetData(IEnumerable<CharacterSkin> skins, UILockedObject elUI)
    {
        uiObj = elUI;
        int i = 0;
        foreach (var skin in skins)
        {
            skinIds.Add(i++, skin.Id);
        }

        _currentSkinId = GameController.Instance.Characters.GetCharacterByName(elUI.Origin.ElementName).GetCurrentCharacterSkin();
        
        // When the current skin is not listed, the default pair has Key 0, so the first skin is
        // shown. An empty skins sequence leaves no key 0, and the indexer below throws.
        _currentSkin = skinIds.FirstOrDefault(x => x.Value == _currentSkinId).Key;
        _currentCharacterName = elUI.Origin.ElementName;
        skinImg.sprite = GetSpriteBySkinId(skinIds[_currentSkin]);
    }
    
    private Sprite GetSpriteBySkinId(string skinId)
    {
        return AssetBundlesLoader.Instance.GetBundleAssetByName<Sprite>("commonresources", skinId);
    }

    public void ShowNextSkin()
    {
        // Wraps to the start: with three skins, index 2 becomes 3, which exceeds 2, so it returns
        // to 0.
        if (++_currentSkin > skinIds.Count - 1)
        {
            _currentSkin = 0;
        }
        skinImg.sprite = GetSpriteBySkinId(skinIds[_currentSkin]);
    }

    public void ShowPreviousSkin()
    {
        if (--_currentSkin < 0)
        {
            _currentSkin = skinIds.Count - 1;
        }
        skinImg.sprite = GetSpriteBySkinId(skinIds[_currentSkin]);
    }

    public void ApplyChoseSkin()
    {
        var character = GameController.Instance.Characters.GetCharacterByName(this._currentCharacterName);
        if (character != null)
        {
            _currentSkinId = skinIds.FirstOrDefault(x => x.Key == this._currentSkin).Value;
            character.SetCharacterSkin(_currentSkinId);
            ((UIPetAnimal)uiObj).ChangeSprite(_currentSkinId);
            uiObj = null;
        }

        this.CloseWindow();
    }

    public override void CloseWindow()
    {
        _currentCharacterName = string.Empty;
        _currentSkinId = string.Empty;
        _currentSkin = 0;
        skinIds.Clear();
        base.CloseWindow();
    }
}
