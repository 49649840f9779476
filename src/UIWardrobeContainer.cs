/*
 * Lists character skins as pooled rows keyed by Id, with unlocked skins first. It marks the skin
 * worn by a character fetched by a fixed name as selected, and scrolls the list by arrows that
 * hide at either end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIWardrobeContainer: UIContainerWithPool<UILockedObject, BaseLockedObject>
{
	public CharacterSkin currentCharacterSkin;

	[HideInInspector]
	public UICharacterSkin SelectedCharacterSkin;
	
	public ScrollRect SkinsScrollRect;
	public GameObject leftArrow;
	public GameObject rightArrow;

	protected override string GetKey(BaseLockedObject origin)
	{
		return origin.Id;
	}

	public void UpdateContainer()
	{
		var allSkins = MonoSingleton<GameController>.Instance.MagicBox.GetAllCharacterSkins();
		// The sort puts unlocked skins (key 0) ahead of locked ones; OrderBy keeps the original
		// order within each group.
		allSkins = allSkins.OrderBy(x => x.Unlocked ? 0 : 1);
		
		foreach (var o in allSkins)
		{
			if (!Contains(o))
			{
				Add(o);
			}

			GetByOrigin(o).ParentContainer = this;
			GetByOrigin(o).UpdateImage();
			GetByOrigin(o).transform.SetAsLastSibling();
		}
		
		GetSkinByCharacter();
	}

	public void SwitchAllSkinTabs(UICharacterSkin uiSkin)
	{
		foreach (var obj in GetAllItems())
		{
			// Every pooled item is cast to UICharacterSkin, and any other type would throw
			// InvalidCastException.
			var qObj = (UICharacterSkin)obj.Value;

			if (qObj.Equals(uiSkin))
				continue;

			qObj.SetState(false);
		}
	}
	
	public void RefreshSkinsText()
	{
		foreach (var obj in GetAllItems())
		{
			var qObj = (UICharacterSkin)obj.Value;
			qObj.SetBottomTextValue();
		}
	}

	public void GetSkinByCharacter()
	{
		var controller = MonoSingleton<GameController>.Instance;
		var character = controller.Characters.GetCharacterByName("Alice");
		if (character == null)
			return;

		currentCharacterSkin = controller.MagicBox.GetCharacterSkinByName(character.GetCurrentCharacterSkin());

		foreach (var obj in GetAllItems())
		{
			var qObj = (UICharacterSkin)obj.Value;
			// The worn skin is selected and forced to available and unlocked before its image is
			// redrawn.
			if (qObj.Origin == currentCharacterSkin)
			{
				qObj.SetState(true);
				qObj.Origin.Available = true;
				qObj.Origin.Unlocked = true;
				qObj.UpdateImage();
			}
		}
	}

	public void MoveSkinsLeft()
	{
		// Steps a third of the scroll range, clamped to 0..1, so a position of 0.8 becomes 0.47
		// going left and 1 going right.
		SkinsScrollRect.horizontalNormalizedPosition =  Mathf.Clamp(SkinsScrollRect.horizontalNormalizedPosition -= 0.33f, 0f, 1f);
	}

	public void MoveSkinsRight()
	{
		SkinsScrollRect.horizontalNormalizedPosition = Mathf.Clamp(SkinsScrollRect.horizontalNormalizedPosition += 0.33f, 0f, 1f);
	}

	void CheckForArrowAvailability(float value)
	{
		// Values within 0.01 of either end count as the end, hiding that side's arrow; any
		// position in between shows both arrows.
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
