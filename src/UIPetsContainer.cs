/*
 * A horizontally scrolling list of pet cards built from the MagicBox pets, with unlocked pets
 * placed first. UpdateContainer creates any missing cards, links them to this container, refreshes
 * them, and selects the first card by simulating its icon click. That click calls back into
 * SwitchAllPetTabs and ChangeTitleText. The arrow buttons move the scroll by about a third, and
 * the scroll callback hides the arrow at whichever end has been reached. A match-3 round starts
 * only for a selected pet that is unlocked and not yet Available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIPetsContainer : UIContainerWithPool<UILockedObject, BaseLockedObject>
{
    public TMP_Text bottomTextElement;

    [HideInInspector]
    public UIPetAnimal SelectedPetElement;
    
    public ScrollRect PetsScrollRect;

    public UIPetProgressElement PogressElement;

    public GameObject leftArrow, rightArrow;

    protected override string GetKey(BaseLockedObject origin)
    {
        // Cards are keyed by pet Id, so repeated UpdateContainer calls reuse existing cards
        // instead of duplicating them.
        return origin.Id;
    }

    public void UpdateContainer()
    {
        IEnumerable<PetAnimal> pets = MonoSingleton<GameController>.Instance.MagicBox.GetAllPetAnimals();
        // Unlocked pets get key 0 and locked pets key 1. OrderBy is stable, so each group keeps
        // its source order.
        pets = pets.OrderBy(x => x.Unlocked ? 0 : 1);

        bool isFirstElement = true;
        foreach (var pet in pets)
        {
            if (!Contains(pet))
                Add(pet, false);

            GetByOrigin(pet).ParentContainer = this;
            GetByOrigin(pet).UpdateImage();

            // The first pet in sorted order, which is an unlocked one whenever any exist, becomes
            // the initial selection.
            if (isFirstElement)
            {
                GetByOrigin(pet).OnIconSkinClick();
                isFirstElement = false;
            }
        }
    }

    public UIPetAnimal GetOrigin(PetAnimal petAnimal)
    {
        // This cast throws if the stored element is not a UIPetAnimal.
        return (UIPetAnimal)GetByOrigin(petAnimal);
    }

    public void RefreshUIPetElementIcon(PetAnimal petAnimal)
    {
        var icon = (UIPetAnimal) GetByOrigin(petAnimal);
        icon.UpdateImage();
    }

    public void SwitchAllPetTabs(UIPetAnimal uiSkin)
    {
        foreach (var icon in GetAllItems())
        {
            var element = (UIPetAnimal) icon.Value;
            if (element.Equals(uiSkin))
                continue;
            element.SetState(false);
        }
    }

    public void ChangeTitleText(string text)
    {
        bottomTextElement.text = text;
    }

    public void RefreshSkinsText()
    {
        foreach (var icon in GetAllItems())
        {
            var element = (UIPetAnimal) icon.Value;
            element.SetBottomTextValue();
        }
    }

    public void OpenStartMarch3Window()
    {
        if (MonoSingleton<ActionManager>.Instance.IsRunning)
            return;
        
        if (SelectedPetElement == null)
            return;

        // Available pets show the already-obtained text, so only unlocked pets that are not yet
        // Available can start a round.
        if (!SelectedPetElement.Origin.Unlocked || SelectedPetElement.Origin.Available)
            return;

        // A round is started only when no match-3 session exists. Without a SceneLoader, the scene
        // is loaded directly instead.
        if (SessionAssistant.main == null)
        {
            if (MonoSingleton<SceneLoader>.Instance == null)
            {
                SceneManager.LoadScene("Match3Scene");
                return;
            }
            MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
        }
    }

    private int[] GetRandomMatch3LevelsList(int minMatch3Level, int match3UnLockCount, int currentMatch3UnLockCount)
    {
        // Collects distinct random levels until it has (match3UnLockCount -
        // currentMatch3UnLockCount) of them. Random.Range with ints excludes the max, so for min 1
        // and GetMatch3Level() 10 the picks come from 1..9.
        var levelsList = new List<int>();
        while (levelsList.Count < match3UnLockCount - currentMatch3UnLockCount)
        {
            int randomLevel = UnityEngine.Random.Range(minMatch3Level, MonoSingleton<GameController>.Instance.GetMatch3Level());
            if (!levelsList.Contains(randomLevel))
                levelsList.Add(randomLevel);
        }
        return levelsList.ToArray();
    }
    
    public void MoveSkinsLeft()
    {
        // Moves by 0.33 of the normalized scroll range, clamped so it cannot pass the start.
        PetsScrollRect.horizontalNormalizedPosition = Mathf.Clamp(PetsScrollRect.horizontalNormalizedPosition -= 0.33f, 0, 1);
    }

    public void MoveSkinsRight()
    {
        PetsScrollRect.horizontalNormalizedPosition = Mathf.Clamp(PetsScrollRect.horizontalNormalizedPosition += 0.33f, 0, 1);
    }

    private void CheckForArrowAvailability(float value)
    {
        // The 0.01 and 0.99 thresholds let positions near an end count as that end, so the outward
        // arrow hides.
        if (value > 0.99f)
        {
            rightArrow.SetActive(false);
            leftArrow.SetActive(true);
        }
        else if(value < 0.01f)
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
        // Only x is used, since the list scrolls horizontally.
        CheckForArrowAvailability(vec.x);
    }
}
