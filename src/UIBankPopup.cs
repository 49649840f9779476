/*
 * Shop popup that lays out its pages side by side in one horizontal container. The pages are an
 * optional secret chest page first, then the store special offer panels, and the bank products
 * panel last. _pageCount counts pages as they are parented. A page index comes from the
 * container's anchored x, with the container's width split into _pageCount minus one steps, so
 * pages further right sit at more negative x. Arrows, bottom toggles and tab clicks all move
 * through SetCurrentIndex. Scroll changes come back through OnRectValueChanged to sync the
 * toggles, tabs and arrows. Offer panels are cached by key and parked under _poolRoot between
 * layouts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System.Linq;

public class UIBankPopup : UIPopupWindow
{
    public HorizontalLayoutGroup OffersContainer;
    public ScrollRect OffersScroll;
    public UIProductsContainer BankWindow;

    [SerializeField]
    private UISecretChestTab _secretPanelPrefab;
    [SerializeField]
    private Toggle _secretToggle;
    [SerializeField]
    private GameObject _goSalesToggle;
    [SerializeField]
    private GameObject _goSecretToggle;
    [SerializeField]
    private GameObject _goRestorePurchasesButton;
    [SerializeField]
    private RectTransform _poolRoot;

    [SerializeField]
    private TMP_Text _coinsText;
    public Toggle BottomPointToggle;
    public Toggle ButtonBankToggle;
    public Toggle ButtonSalesToggle;
    public ToggleGroup BottomPointsToggleGroup;
    [SerializeField]
    private Toggle[] _bottomPointToggleList;
    /// <summary>
    /// Upper limit on how many store offers get their own page.
    /// </summary>
    [SerializeField] private int _maxOffersAmout;
    /// <summary>
    /// Number of pages in the current layout. RemoveOldElementsToPool resets it to zero, and each
    /// secret, offer or bank page added increments it.
    /// </summary>
    private int _pageCount = 0;
    /// <summary>
    /// Offer panels in the current layout, in page order after the optional secret page.
    /// </summary>
    private List<UINewBankOfferElement> OfferPanels = new List<UINewBankOfferElement>();
    /// <summary>
    /// Offer panels by key, reused across layouts. Entries are only ever added.
    /// </summary>
    private Dictionary<string, UINewBankOfferElement> _poolElements = new Dictionary<string, UINewBankOfferElement>();
    /// <summary>
    /// Bank products panel, created on the first layout and reused after that.
    /// </summary>
    private Transform BankPanel;
    private UISecretChestTab _secretPanel;

    public Button ArrLeft, ArrRight;
    private RectTransform _rectOf;
    /// <summary>
    /// The last animated move. Arrow clicks kill it before starting a new one.
    /// </summary>
    private Tween _moveTween;
    [SerializeField]
    private int _duration = 1;
    [SerializeField]
    private bool _chestEnabled;

    /// <summary>
    /// Caches the container's RectTransform on first access.
    /// </summary>
    protected RectTransform rectOf
    {
        get
        {
            if (_rectOf == null)
            {
                _rectOf = OffersContainer.GetComponent<RectTransform>();
            }

            return _rectOf;
        }
    }

    public void OnRestorePurchasesButtonClick()
    {
        MonoSingleton<IapController>.Instance.PaymentSystem.RestorePurchases();
    }

    /// <summary>
    /// GetCurrentIndex gives zero or a negative number, so it is negated and clamped to a page.
    /// Example: with 4 pages and a width of 1500 the step is 500, so x = -1000 gives -2, which
    /// becomes page 2.
    /// </summary>
    public void OnRectValueChanged(Vector2 direction)
    {
        int curIndx = GetCurrentIndex();
        
        curIndx = Mathf.Clamp(curIndx * -1, 0, _pageCount - 1);

        // The toggle list must have more entries than the highest page index.
        _bottomPointToggleList[curIndx].isOn = true;
        ActivateCurrentTopTab(curIndx);

        UpdateArrows();
    }

    public void OnToggleClick(int index)
    {
        SetCurrentIndex(index, true);
    }

    /// <summary>
    /// Moves one page left of the current one. SetCurrentIndex clamps the result and animates by
    /// default.
    /// </summary>
    public void OnArrowButtonLeftClick()
    {
        if (rectOf != null)
        {
            KillMoveTween();
            SetCurrentIndex(GetCurrentIndex() * -1 - 1);
        }
    }

    /// <summary>
    /// Moves one page right of the current one. On the last page the clamp keeps the position where
    /// it is.
    /// </summary>
    public void OnArrowButtonRightClick()
    {
        if (rectOf != null)
        {
            KillMoveTween();
            SetCurrentIndex(GetCurrentIndex() * -1 + 1);
        }
    }

    /// <summary>
    /// Does nothing when the offer is not among the current offer panels.
    /// </summary>
    public void SetFocusOnOffer(SpecialOffer offer, bool setFocusOnNextFrame = true)
    {
        int targetIndex = GetIndexByOffer(offer);
        if (targetIndex == -1)
            return;

        SetFocus(targetIndex, setFocusOnNextFrame);
    }

    #region MonoBehaviour

    /// <summary>
    /// Hooks the tab toggles and arrow buttons and caches the container rect.
    /// </summary>
    public void Start()
    {
        ButtonBankToggle.onValueChanged.AddListener(OpenBankTab);
        ButtonSalesToggle.onValueChanged.AddListener(OpenFirstSaleTab);

        UpdateChest();

        _secretToggle.onValueChanged.AddListener(OpenSecretTab);

        ArrLeft.onClick.AddListener(OnArrowButtonLeftClick);
        ArrRight.onClick.AddListener(OnArrowButtonRightClick);

        if (OffersContainer != null)
        {
            _rectOf = OffersContainer.GetComponent<RectTransform>();
        }
    }


    #endregion

    public void SetSource(string sourceTypeId, string sourceId)
    {
        SetSource(new SourceParameters { sourceTypeId = sourceTypeId, sourceId = sourceId });
    }

    public void SetSource(SourceParameters sourceParams)
    {
        MonoSingleton<IapController>.Instance.SetSourceParams(sourceParams);
    }

    /// <summary>
    /// Builds the layout and then focuses the given offer, by default one frame later, so the focus
    /// uses the new layout's size.
    /// </summary>
    public void OpenWindowFocusedOnOffer(SpecialOffer targetOffer)
    {
        base.OpenWindow();
        
        CreateOffersLayout(targetOffer);

        _goRestorePurchasesButton.SetActive(MonoSingleton<IapController>.Instance.PaymentSystem.IsRestorePurchasesRequired());

        SetFocusOnOffer(targetOffer);

        CheckForFUE();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        
        UpdateChest();

        CreateOffersLayout();

        _goRestorePurchasesButton.SetActive(MonoSingleton<IapController>.Instance.PaymentSystem.IsRestorePurchasesRequired());

        CheckForFUE();
    }

    /// <summary>
    /// After offers expire or a purchase, the layout is rebuilt, which resets the position to x =
    /// 0. The page for the selected top tab is then set right away.
    /// </summary>
    public override void ReceiveUIEvents(UIEventsArgs args)
    {
        switch (args.eventType)
        {
            case UIEventType.OffersExpired:
            case UIEventType.ProductPurchased:
                CreateOffersLayout();

                if (ButtonBankToggle.isOn)
                {
                    SetFocusOnBank(false);
                }
                else if (ButtonSalesToggle.isOn)
                {
                    SetFocusOnFirstOffer(false);
                }
                break;
        }
    }

    /// <summary>
    /// When the IAP controller is missing or not initialized, this popup is not opened. The
    /// lost-connection popup opens instead, is given the callback, and waits for IAP.
    /// </summary>
    public override void OpenPopup(Action<PopupCallbackParameters> callback)
    {
        if (!MonoSingleton<IapController>.HasInstance ||
            !MonoSingleton<IapController>.Instance.IsInitialized())
        {
                UIMainController.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupWaitForIAPInitialized(callback);
        }
        else
        {
            base.OpenPopup(callback);
            CheckForFUE();
        }
    }

    /// <summary>
    /// Tells the special offers controller that the offer window is no longer shown.
    /// </summary>
    public override void CloseWindow()
    {
        base.CloseWindow();
        
        MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(false);
    }

    /// <summary>
    /// Closes with default callback parameters.
    /// </summary>
    public void CloseWindowAction()
    {
        CloseWindow(new PopupCallbackParameters());
    }

    public UISecretChestTab GetSecretChestTab()
    {
        return _secretPanel;
    }

    /// <summary>
    /// Each tab click schedules the scroll to its page and then turns on the matching top toggle.
    /// </summary>
    public void OnSecretChestTabClick()
    {
        SetFocusOnSecretTab();

        _secretToggle.isOn = true;
    }

    public void OnOffersTabClick()
    {
        SetFocusOnFirstOffer();

        ButtonSalesToggle.isOn = true;
    }

    public void OnBankTabClick()
    {
        SetFocusOnBank();

        ButtonBankToggle.isOn = true;
    }

    private void UpdateChest()
    {
        _goSecretToggle.SetActive(IsChestEnabled());
    }

    /// <summary>
    /// Needs all three: the inspector flag, the active scene named "GardenScene", and the roulette
    /// enabled.
    /// </summary>
    private bool IsChestEnabled()
    {
        if (_chestEnabled == false)
            return false;

        if (SceneManager.GetActiveScene().name != "GardenScene")
            return false;

        return MonoSingleton<GameController>.Instance.Roulette.IsRouletteEnabled();
    }

    private void OpenBankTab(bool arg0)
    {
    }

    private void OpenSecretTab(bool arg0)
    {
    }

    private void OpenFirstSaleTab(bool arg0)
    {
    }

    /// <summary>
    /// The bank is always the last page. With one page or none, the method returns without moving.
    /// </summary>
    private void SetFocusOnBank(bool setFocusOnNextFrame = true)
    {
        int targetIndex = _pageCount <= 1 ? -1 : _pageCount - 1;

        if (targetIndex == -1)
            return;

        SetFocus(targetIndex, setFocusOnNextFrame);
    }

    private void SetFocusOnSecretTab(bool setFocusOnNextFrame = true)
    {
        int targetIndex = 0;

        SetFocus(targetIndex, setFocusOnNextFrame);
    }

    /// <summary>
    /// The first offer page is 1 when the chest page occupies page 0, otherwise 0.
    /// </summary>
    private void SetFocusOnFirstOffer(bool setFocusOnNextFrame = true)
    {
        int targetIndex = !IsChestEnabled() ? 0 : 1;

        SetFocus(targetIndex, setFocusOnNextFrame);
    }

    /// <summary>
    /// The deferred path waits for WaitForEndOfFrame before setting the position without animation.
    /// </summary>
    private void SetFocus(int index, bool setFocusOnNextFrame = true)
    {
        if (setFocusOnNextFrame)
        {
            StartCoroutine(DoOnNextFrame(() =>
            {
                SetCurrentIndex(index, false);
            }));
        }
        else
        {
            SetCurrentIndex(index, false);
        }
    }

    /// <summary>
    /// Example with the chest and 4 pages: page 0 turns on secret, pages 1–2 turn on sales, page 3
    /// turns on bank. Without the chest, page 0 also turns on sales.
    /// </summary>
    private void ActivateCurrentTopTab(int curIndx)
    {
        ButtonBankToggle.isOn = curIndx == _pageCount - 1;
        if (IsChestEnabled())
        {
            ButtonSalesToggle.isOn = curIndx > 0 && curIndx < _pageCount - 1;
        }
        else
        {
            ButtonSalesToggle.isOn = curIndx >= 0 && curIndx < _pageCount - 1;
        }
        _secretToggle.isOn = curIndx == 0;
    }

    /// <summary>
    /// Matches by reference and counts from 1 when the chest page comes first. It returns -1 when
    /// there is no match.
    /// </summary>
    private int GetIndexByOffer(SpecialOffer offer)
    {
        int offerIndex = !IsChestEnabled() ? 0 : 1;
        foreach (UINewBankOfferElement element in OfferPanels)
        {
            if ((object)offer == (object)element.SpecialOffer)
                return offerIndex;

            offerIndex++;
        }

        return -1;
    }

    /// <summary>
    /// The order of the calls is the page order. The position resets and old panels are pooled
    /// (count back to 0), then the secret page, offers and bank page are added, and finally
    /// toggles, tabs and arrows are sized from the final _pageCount. The targetOffer argument is
    /// not read here.
    /// </summary>
    private void CreateOffersLayout(SpecialOffer targetOffer = null)
    {
        ResetLayoutGroupPosition();

        RemoveOldElementsToPool();
        UpdateSecretPanel();
        GetAllOffers();
        CreateBankPanel();
        UpdateTogglePoints();
        UpdateTopTabsButtons();

        UpdateArrows();
    }

    /// <summary>
    /// Opens the "open_bank" first-use guide only while the history says it was not shown, there is
    /// more than one page, and the guide window is not already visible.
    /// </summary>
    private void CheckForFUE()
    {
        string eventName = "open_bank";
        if (!MonoSingleton<StorageController>.Instance.IAPHistory.IsBankFUEShowed
            && _pageCount > 1)
        {
            UIGameFUEWindow fueWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");

            if (fueWindow != null && !fueWindow.IsWindowVisible())
            {
                fueWindow.OpenWindow();
                fueWindow.LoadFUE(eventName);
            }
        }
    }

    /// <summary>
    /// Hides the left arrow on page 0 and the right arrow on the last page. Both are hidden when
    /// there is at most one page.
    /// </summary>
    private void UpdateArrows()
    {
        ArrLeft.gameObject.SetActive(_pageCount > 1 && GetCurrentIndex() * -1 >= 1);
        ArrRight.gameObject.SetActive(_pageCount > 1 && GetCurrentIndex() * -1 != _pageCount - 1);
    }

    private void ResetLayoutGroupPosition()
    {
        if (rectOf != null)
        {
            rectOf.anchoredPosition = new Vector2(0, rectOf.anchoredPosition.y);
        }
    }

    /// <summary>
    /// Destroys every child of the toggle group's transform.
    /// </summary>
    private void ClearToggles()
    {
        int count = BottomPointsToggleGroup.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Destroy(BottomPointsToggleGroup.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Moves the offer panels and the bank panel under _poolRoot instead of destroying them. The
    /// secret panel stays in the container.
    /// </summary>
    private void RemoveOldElementsToPool()
    {
        _pageCount = 0;

        foreach (var offerPanel in OfferPanels)
        {
            offerPanel.transform.SetParent(_poolRoot, false);
        }

        OfferPanels.Clear();

        if (BankPanel != null)
        {
            BankPanel.transform.SetParent(_poolRoot, false);
        }
    }

    /// <summary>
    /// Requests one offer per location, with each location taking the given offer when it is
    /// available there.
    /// </summary>
    private void GetOffers(SpecialOffer targetOffer = null)
    {
        UpdateOfferElement(SpecialOfferLocation.Default, targetOffer);
        UpdateOfferElement(SpecialOfferLocation.BankCoins, targetOffer);
        UpdateOfferElement(SpecialOfferLocation.BankBoosters, targetOffer);
    }

    /// <summary>
    /// Fetches store offers for the coins and boosters locations together. Null entries are
    /// skipped, and panels are pooled by offer Id.
    /// </summary>
    private void GetAllOffers()
    {
        SpecialOffersController specialOffersController = MonoSingleton<GameController>.Instance.SpecialOffers;
        SpecialOffer[] statcSpecialOffers =
            specialOffersController.GetStoreSpecialOffersByLocation(SpecialOfferLocation.BankCoins | SpecialOfferLocation.BankBoosters);

        if (statcSpecialOffers == null)
            return;

        // Example: 5 offers and a limit of 3 give 3 pages.
        int offersCount = Mathf.Min(statcSpecialOffers.Length, _maxOffersAmout);

        for (int i = 0; i < offersCount; i++)
        {
            SpecialOffer offerData = statcSpecialOffers[i];
            UINewBankOfferElement specialOfferPanel = offerData == null ? null : GetOfferElement(offerData.Id,
                specialOffersController.GetSpecialOfferSO(offerData));
            if (specialOfferPanel != null)
            {
                // перекладываем обьект в контейнер
                if (!(OfferPanels.Contains(specialOfferPanel)))
                {
                    OfferPanels.Add(specialOfferPanel);
                    specialOfferPanel.transform.SetParent(OffersContainer.transform, false);
                    _pageCount++;
                }

                //// для каждого из обьектов определяем спец. оффер
                specialOfferPanel.Initialize(offerData, specialOffersController.GetSpecialOfferSO(offerData));
            }
        }
    }

    /// <summary>
    /// The secret panel is instantiated once. It counts as a page only while the chest is enabled;
    /// otherwise it is hidden and not counted.
    /// </summary>
    private void UpdateSecretPanel()
    {
        if (IsChestEnabled())
        {
            if (_secretPanel == null)
            {
                _secretPanel = Instantiate(_secretPanelPrefab);
            }

            _secretPanel.gameObject.SetActive(true);
            _secretPanel.transform.SetParent(OffersContainer.transform, false);
            _secretPanel.UpdateTab();
            _pageCount++;
        }
        else
        {
            if (_secretPanel != null)
                _secretPanel.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Counts as one page on every layout, whether it is newly created or reused. Its products are
    /// refreshed each time.
    /// </summary>
    private void CreateBankPanel()
    {
        if (BankPanel == null)
        {
            UIProductsContainer wnd = Instantiate(BankWindow);
            BankPanel = wnd.transform;
            BankPanel.transform.SetParent(OffersContainer.transform, false);
            wnd.UpdateContainer();
        }
        else
        {
            BankPanel.SetParent(OffersContainer.transform, false);
            BankPanel.GetComponent<UIProductsContainer>().UpdateContainer();
        }

        _pageCount++;
    }

    /// <summary>
    /// Shows one dot per page, up to the number of toggles, and only when there are at least two
    /// pages.
    /// </summary>
    private void UpdateTogglePoints()
    {
        for (int i = 0; i < _bottomPointToggleList.Length; i++)
        {
            _bottomPointToggleList[i].gameObject.SetActive(_pageCount > 1 && i < _pageCount);
        }
    }

    private void UpdateTopTabsButtons()
    {
        _goSalesToggle.SetActive(_pageCount > 1);
    }

    /// <summary>
    /// Falls back to the controller's offer for the location when no offer is given or the given
    /// offer is not available there. The panel is pooled by element and location.
    /// </summary>
    private void UpdateOfferElement(SpecialOfferLocation location, SpecialOffer offer = null)
    {
        SpecialOffersController specialOffersController = MonoSingleton<GameController>.Instance.SpecialOffers;
        if (offer == null || !offer.IsAvailableOnLocation(location))
        {
            offer = specialOffersController.GetStoreSpecialOfferByLocation(location);
        }

        UINewBankOfferElement offerElement = offer == null ? null : GetOfferElement(location, specialOffersController.GetSpecialOfferSO(offer));

        if (offerElement != null)
        {
            if (!OfferPanels.Contains(offerElement))
            {
                OfferPanels.Add(offerElement);
                offerElement.transform.SetParent(OffersContainer.transform, false);
                _pageCount++;
            }

            offerElement.Initialize(offer, specialOffersController.GetSpecialOfferSO(offer));
        }
    }

    /// <summary>
    /// The key joins the SO's newBankElement with the location name, so the same element type at
    /// two locations gets two separate instances.
    /// </summary>
    private UINewBankOfferElement GetOfferElement(SpecialOfferLocation location, SpecialOfferSO offerSO)
    {
        string key = offerSO.newBankElement + location.ToString();
        return GetOfferElement(key, offerSO);
    }

    /// <summary>
    /// Returns the pooled panel for the key. On a miss it creates one from the SO and stores it
    /// under the key.
    /// </summary>
    private UINewBankOfferElement GetOfferElement(string key, SpecialOfferSO offerSO)
    {
        UINewBankOfferElement offer = null;
        if (_poolElements.ContainsKey(key))
        {
            offer = _poolElements[key];
        }
        else
        {
            offer = offerSO.GetNewBankOfferElement();
            _poolElements.Add(key, offer);
        }

        return offer;
    }

    /// <summary>
    /// Refreshes the coin count every frame.
    /// </summary>
    private void Update()
    {
        _coinsText.text = MonoSingleton<GameController>.Instance.GetCoins().ToString();
    }

    private void KillMoveTween()
    {
        if (_moveTween != null)
        {
            _moveTween.Kill();
            _moveTween = null;
        }
    }

    /// <summary>
    /// Float division, so one page gives an infinite width without throwing, and the ternary then
    /// returns 0. Otherwise the anchored x is divided by the step and rounded, giving zero or a
    /// negative number.
    /// </summary>
    private int GetCurrentIndex()
    {
        float width = rectOf.sizeDelta.x / (_pageCount - 1);
        int index = _pageCount <= 1 ? 0 : Mathf.RoundToInt(rectOf.anchoredPosition.x / width);

        return index;
    }

    /// <summary>
    /// Example: 3 pages and a width of 1000 give a step of 500, so index 2 lands at x = -1000. An
    /// out-of-range index is clamped first.
    /// </summary>
    private void SetCurrentIndex(int index, bool animate = true)
    {
        float width = _pageCount <= 1 ? 0 : rectOf.sizeDelta.x / (_pageCount - 1);

        index = Mathf.Clamp(index, 0, _pageCount - 1);

        float xPos = -index * width;

        if (animate)
        {
            _moveTween = rectOf.DOAnchorPosX(xPos, _duration, true);
        }
        else
        {
            rectOf.anchoredPosition = new Vector2(xPos, rectOf.anchoredPosition.y);
        }
    }

    /// <summary>
    /// Runs the action after WaitForEndOfFrame in the current frame.
    /// </summary>
    private IEnumerator DoOnNextFrame(Action action)
    {
        yield return new WaitForEndOfFrame();
        action.Invoke();
    }
}
