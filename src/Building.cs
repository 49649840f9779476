/*
 * Tracks one building's construction state and the named skin it shows, and pushes changes to an
 * attached BuildingGameObject. ReadXml fills three skin sets from skin elements: one default skin,
 * progress skins for construction stages, and customization options. The state moves from Default
 * to Building (StartTimedBuild), then WaitingForButton (BuildTimerTimeout), then Built or
 * Customizeable. StartTimedBuild, Build, FinishTimedBuild and MakeCustomizeable only set the
 * field; the skin changers, BuildTimerTimeout, SetDefault and SetGameObject refresh the view. They
 * do this through UpdateGameObjectCurrentSkin, which resolves the skin allowed in the current
 * state. Purchases and customization changes are saved through StorageController.SaveAll.
 */
using Assets.Scripts.Core;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public class Building
{
    /// <summary>
    /// BuildingSkinGameObject, the icon code and the worker code all switch on these values, and
    /// IsBuilt treats Built and Customizeable alike.
    /// </summary>
    public enum State
    {
        Default = 0,
        Building = 2,
        WaitingForButton = 3,
        Built = 4,
        Customizeable = 5
    }

    public string buildingName;
    private State _currentState;

    public BuildingGameObject Object;

    /// <summary>
    /// Both dictionaries are keyed by skin name: SkinOptions holds customization skins and
    /// SkinProgress holds construction-stage skins. ReadXml creates or clears them before refilling
    /// them.
    /// </summary>
    public Dictionary<string, BuildingSkinOption> SkinOptions, SkinProgress;
    public BuildingSkinOption DefaultSkin;
    public Assets.Scripts.Quests.Quest Parent;

    /// <summary>
    /// This name is only a request: GetCurrentBuildingSkin falls back to DefaultSkin when the name
    /// is not in a set the current state allows.
    /// </summary>
    public string CurrentSkin { get; private set; }

    public State CurrentState
    {
        get
        {
            return _currentState;
        }
    }

    public void SetInitialState(State state)
    {
        _currentState = state;
    }

    /// <summary>
    /// Only a name present in SkinProgress advances anything. The state becomes Built first, so the
    /// refresh inside ChangeProgressSkin resolves the name through the Built branch of
    /// GetCurrentBuildingSkin.
    /// </summary>
    public void StepProgress(string name)
    {
        if (SkinProgress.ContainsKey(name))
        {
            _currentState = State.Built;
            ChangeProgressSkin(name);
        }
    }

    /// <summary>
    /// The state changes before the refresh so that transition animations receive WaitingForButton.
    /// The camera is aimed only when a game object is attached.
    /// </summary>
    public void BuildTimerTimeout(bool timerSkipped = false)
    {
        _currentState = State.WaitingForButton;
        UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
        if (Object != null)
        {
            Object.AimCamera();
        }
    }

    /// <summary>
    /// Stores the quest that OnBuildingClick completes once the building reaches WaitingForButton;
    /// the skin is not refreshed here.
    /// </summary>
    public void StartTimedBuild(Assets.Scripts.Quests.Quest parent)
    {
        Parent = parent;
        _currentState = State.Building;
    }

    /// <summary>
    /// Example: a CurrentSkin of "stage2" that is found only in SkinProgress gives Built.
    /// CurrentSkin must be non-null, because Dictionary.ContainsKey throws on a null key.
    /// </summary>
    public void FinishTimedBuild()
    {
        if (SkinOptions.ContainsKey(CurrentSkin))
        {
            _currentState = State.Customizeable;
        }
        else
        {
            _currentState = State.Built;
        }
    }

    public void Build()
    {
        _currentState = State.Built;
    }

    public void MakeCustomizeable()
    {
        _currentState = State.Customizeable;
    }

    /// <summary>
    /// Takes the first entry in the dictionary's enumeration order; First throws if SkinOptions is
    /// empty.
    /// </summary>
    public BuildingSkinOption GetDefaultCustomizeSkin()
    {
        return SkinOptions.First().Value;
    }

    /// <summary>
    /// Sets the name without refreshing the game object; the next UpdateGameObjectCurrentSkin, such
    /// as the one in SetGameObject, shows it.
    /// </summary>
    public void SetInitialSkin(string skinName)
    {
        CurrentSkin = skinName;
    }

    /// <summary>
    /// A name not in SkinProgress is ignored and leaves CurrentSkin unchanged.
    /// </summary>
    public void ChangeProgressSkin(string skinName)
    {
        if (SkinProgress.ContainsKey(skinName))
        {
            CurrentSkin = skinName;
            UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
        }
    }

    /// <summary>
    /// A name not in SkinOptions is ignored, and the given transition type reaches the game
    /// object's animations.
    /// </summary>
    public void ChangeCustomizeSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        if (SkinOptions.ContainsKey(skinName))
        {
            CurrentSkin = skinName;
            UpdateGameObjectCurrentSkin(transitionType);
        }
    }

    /// <summary>
    /// Each state looks only in the sets it allows. Built uses SkinProgress, Customizeable uses
    /// SkinOptions, and Building and WaitingForButton try SkinProgress and then SkinOptions.
    /// Default has no case and always gets DefaultSkin. Example: in state Built, a CurrentSkin of
    /// "oak" that exists only in SkinOptions shows DefaultSkin.
    /// </summary>
    public BuildingSkinOption GetCurrentBuildingSkin()
    {
        switch (CurrentState)
        {
            case State.Built:
                if (SkinProgress.ContainsKey(CurrentSkin))
                {
                    return SkinProgress[CurrentSkin];
                }
                break;
            case State.Customizeable:
                if (SkinOptions.ContainsKey(CurrentSkin))
                {
                    return SkinOptions[CurrentSkin];
                }
                break;
            case State.Building:
            case State.WaitingForButton:
                if (SkinProgress.ContainsKey(CurrentSkin))
                {
                    return SkinProgress[CurrentSkin];
                }
                else if (SkinOptions.ContainsKey(CurrentSkin))
                {
                    return SkinOptions[CurrentSkin];
                }
                break;
        }
        return DefaultSkin;
    }

    /// <summary>
    /// Reads DefaultSkin.Name, so DefaultSkin must already be set.
    /// </summary>
    public void SetDefault()
    {
        _currentState = State.Default;
        CurrentSkin = DefaultSkin.Name;
        UpdateGameObjectCurrentSkin();
    }

    /// <summary>
    /// The FreeCustomization transition makes BuildingSmartCustomizableGameObject replay the switch
    /// even when the skin name is unchanged.
    /// </summary>
    public void GetFreeCustomization(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable()) { return; }
        skinOption.Purchased = true;
        ChangeCustomizeSkin(skinOption.Name, BuildingTransitionType.FreeCustomization);
        StorageController.Instance.SaveAll();
    }

    /// <summary>
    /// Coins are spent before Purchased is set, so a failed spend leaves the option unbought. This
    /// marks the purchase and saves, but it does not change CurrentSkin; TryUpdateCustomization
    /// applies a purchased option.
    /// </summary>
    public bool BuyCustomiazation(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable()) { return false; }
        if (!GameController.Instance.TrySpendCoins(skinOption.Price)) { return false; }
        skinOption.Purchased = true;
        StorageController.Instance.SaveAll();
        if (AnalyticsController.HasInstance)
            AnalyticsController.Instance.TrackCoinsSpent(skinOption.Price, this.buildingName + "/" + skinOption.Name, "BuildingSkin");
        return true;
    }

    /// <summary>
    /// Applies only purchased options, with no transition animation, and then saves.
    /// </summary>
    public bool TryUpdateCustomization(BuildingSkinOption skinOption)
    {
        if (!IsCustomizable()) { return false; }
        if (!skinOption.Purchased) { return false; }
        ChangeCustomizeSkin(skinOption.Name);
        StorageController.Instance.SaveAll();
        return true;
    }

    public bool IsDefaultState()
    {
        return this.CurrentState == State.Default;
    }

    public bool IsBuilt()
    {
        return this.CurrentState == State.Built || this.CurrentState == State.Customizeable;
    }

    /// <summary>
    /// Links both directions before refreshing, because UpdateSkin reads Parent.CurrentState. The
    /// Parent setter also decides whether icons are shown.
    /// </summary>
    public void SetGameObject(BuildingGameObject o)
    {
        this.Object = o;
        o.Parent = this;
        UpdateGameObjectCurrentSkin();
    }

    public bool IsCustomizable()
    {
        return this.CurrentState == State.Customizeable;
    }

    /// <summary>
    /// Shared no-op callback handed to the customize window.
    /// </summary>
    private static Action<PopupCallbackParameters> atb = x => { };

    public void StartBuildingCustomize()
    {
        if (IsCustomizable())
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCustomizeBuildingWindow(this, atb, false);
    }

    /// <summary>
    /// Only WaitingForButton reacts, completing the quest stored by StartTimedBuild; clicks in
    /// other states do nothing here.
    /// </summary>
    public void OnBuildingClick()
    {
        switch (CurrentState)
        {
            case Building.State.Building:
                break;
            case Building.State.WaitingForButton:
                if (Parent != null)
                    Parent.Complete(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The resolved skin's Name is read directly, so this needs a non-null result from
    /// GetCurrentBuildingSkin.
    /// </summary>
    public void UpdateGameObjectCurrentSkin(BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        UpdateGameObjectSkin(GetCurrentBuildingSkin().Name, transitionType);
    }

    /// <summary>
    /// Skips the update when no game object is attached or the name is null or empty.
    /// </summary>
    public void UpdateGameObjectSkin(string skinName, BuildingTransitionType transitionType = BuildingTransitionType.None)
    {
        if (this.Object != null && !string.IsNullOrEmpty(skinName))
        {
            Object.UpdateSkin(skinName, transitionType);
        }
    }

    /// <summary>
    /// Scans forward for every skin element after the current node. The type attribute chooses the
    /// destination: "progress" goes to SkinProgress, "default" replaces DefaultSkin (so the last
    /// one read wins), and "final", other or missing types go to SkinOptions. Dictionary.Add throws
    /// on a name repeated within a set. A missing price reads as 0 and a missing notpurchasable as
    /// false; malformed text makes Convert throw. Purchased always starts false here. The method
    /// ends by reading DefaultSkin.Name, and it always returns true.
    /// </summary>
    public bool ReadXml(XmlReader reader)
    {

        if (SkinOptions == null) { SkinOptions = new Dictionary<string, BuildingSkinOption>(); }
        else { SkinOptions.Clear(); }

        if (SkinProgress == null) { SkinProgress = new Dictionary<string, BuildingSkinOption>(); }
        else { SkinProgress.Clear(); }

        reader.MoveToContent();

        while (reader.ReadToFollowing("skin"))
        {
            string type = reader.GetAttribute("type");
            BuildingSkinOption newBuildingSkinOption = new BuildingSkinOption();

            newBuildingSkinOption.BuildingId = buildingName;
            newBuildingSkinOption.Name = reader.GetAttribute("name");
            newBuildingSkinOption.Price = Convert.ToInt32(reader.GetAttribute("price"));
            newBuildingSkinOption.NotPurchasable = Convert.ToBoolean(reader.GetAttribute("notpurchasable"));
            newBuildingSkinOption.UISprite = reader.GetAttribute("uisprite");
            newBuildingSkinOption.Purchased = false;
            switch (type)
            {
                case "final":
                    SkinOptions.Add(newBuildingSkinOption.Name, newBuildingSkinOption);
                    break;
                case "default":
                    DefaultSkin = newBuildingSkinOption;
                    break;
                case "progress":
                    SkinProgress.Add(newBuildingSkinOption.Name, newBuildingSkinOption);
                    break;
                default:
                    SkinOptions.Add(newBuildingSkinOption.Name, newBuildingSkinOption);
                    break;
            }
        }

        UpdateGameObjectSkin(DefaultSkin.Name);
        return true;
    }

    private void OnBuildingChange(State oldState, string oldSkin, State newState, string newSkin)
    {
        Debug.Log(string.Format("{0} {1} {2} {3}", oldState, oldSkin, newState, newSkin));
    }
}

/// <summary>
/// Serializable so that Unity can show it in the inspector; it groups a name, a navigation point
/// and a look direction.
/// </summary>
[Serializable]
public class BuildingActionData
{
    public string Name;
    public Transform NavigationPoint;
    public int DirectionToLook;
}
