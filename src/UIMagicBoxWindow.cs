/*
 * Window with three tabs: wardrobe, pets and garden. Each tab is a Toggle paired with a container.
 * CreateWindow initializes the containers once. OpenWindow unlocks input, refreshes each container
 * and disables the game characters. CloseWindow restores the game HUD and re-enables the
 * characters, then schedules a daily-challenge first-use prompt. UI events for icon updates are
 * routed to the matching container, and the Open*Tab methods switch tabs through the toggles'
 * shared group.
 */
using Assets.Scripts.Quests;
using DG.Tweening;
using Spine;
using UnityEngine;
using UnityEngine.UI;

public class UIMagicBoxWindow : UIBaseWindow
{
    public UIWardrobeContainer wardrobeContainer;
    public UIPetsContainer petsContainer;
    public UIGardenContainer gardenContainer;

    [SerializeField] public Toggle _wardropeSkin;
    [SerializeField] public Toggle _gardenTab;
    [SerializeField] private Toggle _petsTab;

    [SerializeField] private RectTransform _skinsContent;

    public Transform giftLights;
    public GameObject InputBlocker;
    public CharacterSkin SelectedSkin;

    /// <summary>
    /// Tab state is read straight from each toggle's isOn, so it follows whatever the ToggleGroup
    /// currently has selected.
    /// </summary>
    public bool IsSkinsTabOpened
    {
        get
        {
            return _wardropeSkin.isOn;
        }
    }

    public bool IsPetsTabOpened
    {
        get
        {
            return _petsTab.isOn;
        }
    }

    public bool IsMyGardenTabOpened
    {
        get
        {
            return _gardenTab.isOn;
        }
    }

    protected override void CreateWindow()
    {
        base.CreateWindow();

        wardrobeContainer.Init();
        petsContainer.Init();
        gardenContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        UnlockInput();

        UpdateCharacterSkins();
        UpdatePets();
        UpdateGarden();

        GameController.Instance.Characters.DisableCharacters();
    }

    /// <summary>
    /// The args are cast to the subclass implied by eventType, so args of another type with these
    /// event types throw InvalidCastException.
    /// </summary>
    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        if (args.eventType == UIEventType.PlantIconUpdated)
        {
            gardenContainer.RefreshUIPlantElementIcon(((UIEventsPlantArgs)args).plantElement);
        }
        else if (args.eventType == UIEventType.PetIconUpdated)
        {
            petsContainer.RefreshUIPetElementIcon(((UIEventsPetArgs)args).petAnimal);
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        // GetWindow runs only if the window is registered, and a null result is skipped, so
        // closing works without a game UI.
        if (UIMainController.Instance.HasWindow("GameUI"))
        {
            var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

            if (gameWindow != null) gameWindow.ShowHUD();
        }

        GameController.Instance.Characters.EnableCharacters();

        // The daily-challenge prompt is delayed 0.7 seconds after closing, letting the close
        // finish before it appears.
        InvokeHelper.Invoke(
            () =>
            {
                GameController.Instance.DailyChallenges.ShowFUE(
                    "dc_chest", null);
            },
            0.7f);
    }

    public void ScrollSkinsToZeroPosition()
    {
        _skinsContent.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// SetAllTogglesOff clears the whole group first, so open=false leaves no tab selected and
    /// open=true selects only this one; the toggle must belong to a group, or group is null and
    /// this throws.
    /// </summary>
    public void OpenJournalWardrobeTab(bool open)
    {
        if (_wardropeSkin != null)
        {
            _wardropeSkin.group.SetAllTogglesOff();
            _wardropeSkin.isOn = open;
        }
    }

    public void OpenSuperGardenTab(bool open)
    {
        if (_gardenTab != null)
        {
            _gardenTab.group.SetAllTogglesOff();
            _gardenTab.isOn = open;
        }
    }

    public void OpenPetsTab(bool open)
    {
        if (_petsTab != null)
        {
            _petsTab.group.SetAllTogglesOff();
            _petsTab.isOn = open;
        }
    }

    private void UpdateCharacterSkins()
    {
        wardrobeContainer.UpdateContainer();
    }

    private void UpdatePets()
    {
        petsContainer.UpdateContainer();
    }

    private void UpdateGarden()
    {
        gardenContainer.UpdateContainer();
    }

    /// <summary>
    /// Asks the quest system singleton for its current chapter and returns that chapter's current
    /// day.
    /// </summary>
    private Day GetCurrentDay()
    {
        var questSystem = MonoSingleton<QuestSystem>.Instance;
        var chapter = questSystem.GetCurrentChapter();

        return chapter.GetCurrentDay();
    }

    /// <summary>
    /// The blocker object is active only between this call and UnlockInput; OpenWindow always
    /// starts with it off.
    /// </summary>
    public void BlockInput()
    {
        InputBlocker.SetActive(true);
    }

    public void UnlockInput()
    {
        InputBlocker.SetActive(false);
    }
}
