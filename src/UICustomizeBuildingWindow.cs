/*
 * Lists a building's skin options as pooled elements and previews a skin on the building when one
 * is clicked. On accept it either grants the chosen skin free, or buys and applies it, opening the
 * bank's offers tab when the purchase fails. OpenCustomizeBuildingWindow must run first, since it
 * stores the building, callback and starting skin that every later handler reads. Accept, decline
 * and escape all end in CloseCustomizeBuildingWindow, which sends analytics, fires the callback
 * and closes the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UICustomizeBuildingWindow : UIBaseWindow
{
    #region Layout
    [Header("Layout")]
    public UICustomizeBuildingElement customizeBuildingTemplate;
    public Transform customizeBuildingsRoot;
    public UIAdvancedLayoutGroup advancedLayoutGroup;
    public UICustomizeBuildingHint hintElement;
    public GameObject elementsPoolContainer;
    #endregion

    #region Cache
    private Action<PopupCallbackParameters> _callback;
    private Building _targetBuilding;
    /// <summary>
    /// Skin the building had when the window opened; the analytics check compares it with the skin
    /// at close to tell whether anything changed.
    /// </summary>
    private BuildingSkinOption _skinAfter;
    /// <summary>
    /// Starts as the current skin, so accepting without clicking any element re-applies that skin.
    /// </summary>
    private BuildingSkinOption _selectedSkin;
    private bool _freeCustomization;
    private string _questId;
    /// <summary>
    /// Holds elements in creation order, which is the order SelectBuildingSkin indexes into.
    /// </summary>
    private List<UICustomizeBuildingElement> _list = new List<UICustomizeBuildingElement>();
    UIPool<UICustomizeBuildingElement> _elementsPool;
    #endregion

    #region HandleLogic
    protected override void CreateWindow()
    {
        base.CreateWindow();
        _elementsPool = new UIPool<UICustomizeBuildingElement>(customizeBuildingTemplate, customizeBuildingsRoot, 3, elementsPoolContainer);
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        hintElement.HideHint();
    }

    public override void CloseWindow()
    {
        // Cleared so a later close cannot call the previous opener's callback.
        _callback = null;
        base.CloseWindow();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape counts as decline, so in free mode it still grants the default skin.
        OnDeclineButtonClick();
    }

    public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false, string questId = null)
    {
        SwitchWindow(nameId);

        _callback = callback;
        _targetBuilding = building;
        _skinAfter = _targetBuilding.GetCurrentBuildingSkin();
        _selectedSkin = _targetBuilding.GetCurrentBuildingSkin();
        _freeCustomization = freeCustomization;
        _questId = questId;
        var skinOptions = _targetBuilding.SkinOptions;

        ClearElements();
        FillElements(skinOptions.Values);
    }

    public void OnAcceptButtonClick()
    {
        if (_freeCustomization)
        {
            _targetBuilding.GetFreeCustomization(_selectedSkin);
            CloseCustomizeBuildingWindow();
            return;
        }

        if (!_selectedSkin.Purchased)
        {
            bool isBuySuccess = _targetBuilding.BuyCustomiazation(_selectedSkin);
            if (!isBuySuccess)
            {
                if (!_selectedSkin.NotPurchasable)
                {
                    // Same call decline uses to drop the preview, made here before the bank popup
                    // opens.
                    _targetBuilding.UpdateGameObjectCurrentSkin(BuildingTransitionType.None);
                    var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                    bankPopup.OpenPopup(_ => { });
                    bankPopup.OnOffersTabClick();
                    bankPopup.SetSource("Default", "Customization");
                }
            }
        }

        if (!_targetBuilding.TryUpdateCustomization(_selectedSkin))
        {
        }

        CloseCustomizeBuildingWindow();
    }

    public void OnDeclineButtonClick()
    {
        if (_freeCustomization)
        {
            // Free mode grants a skin even on decline: the building's default one, not the
            // previewed one.
            _targetBuilding.GetFreeCustomization(_targetBuilding.GetDefaultCustomizeSkin());
            CloseCustomizeBuildingWindow();
            return;
        }

        _targetBuilding.UpdateGameObjectCurrentSkin(BuildingTransitionType.None);
        CloseCustomizeBuildingWindow();
    }

    public void SelectBuildingSkin(int index)
    {
        // The index follows the order elements were added, so filtered-out skins are not counted;
        // an out-of-range index makes the List indexer throw.
        OnElementClick(_list[index]);
    }

    private void ClearElements()
    {
        _elementsPool.DestroyAll();
        _list.Clear();
    }

    private void FillElements(IEnumerable<BuildingSkinOption> skinOptions)
    {
        foreach (var skinOption in skinOptions)
        {
            // Unowned skins that cannot be bought are hidden, while owned ones stay visible even
            // when marked not purchasable.
            if (skinOption.NotPurchasable && !skinOption.Purchased)
                continue;

            var element = CreateNewElement();
            element.SetSkin(skinOption);
        }

        advancedLayoutGroup.RebuildLayout();
    }

    private UICustomizeBuildingElement CreateNewElement()
    {
        var newElement = _elementsPool.Get(true);
        newElement.transform.SetParent(customizeBuildingsRoot, false);
        // Pooled elements may still carry listeners from an earlier fill, so those are removed
        // before binding this element.
        newElement.button.onClick.RemoveAllListeners();
        newElement.button.onClick.AddListener(() =>
        {
            OnElementClick(newElement);
        });
        _list.Add(newElement);
        return newElement;
    }

    private void OnElementClick(UICustomizeBuildingElement element)
    {
        hintElement.ShowHint(element, _freeCustomization);
        _selectedSkin = element.SkinOption;
        // Preview only; accept later applies whatever _selectedSkin holds.
        _targetBuilding.UpdateGameObjectSkin(element.SkinOption.Name, BuildingTransitionType.PreviewCustomization);
    }

    private void CloseCustomizeBuildingWindow()
    {
        TrackBuildingCustomized();

        if (_callback != null)
        {
            // The callback always reports Accepted, including after decline or a failed purchase.
            _callback(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted });
        }

        CloseWindow();
    }

    private void TrackBuildingCustomized()
    {
        if (!MonoSingleton<AnalyticsController>.HasInstance)
            return;

        var skinNow = _targetBuilding.GetCurrentBuildingSkin();
        // Free customization is always tracked, even when the skin is unchanged; otherwise the
        // object casts force a reference comparison, so only a different skin object counts.
        if (_freeCustomization || (object)_skinAfter != (object)skinNow)
        {
            MonoSingleton<AnalyticsController>.Instance.TrackBuildingCustomized(_targetBuilding.buildingName, skinNow.Name, _questId);
        }
    }
    #endregion
}
