/*
 * Lets the player pick how many boosters to buy, from 1 to 99. The price is the count times the
 * per-booster cost, so 3 at 50 coins shows 150. Match-3 input is locked while the window is open
 * and unlocked by buy or close. Buy returns the chosen count in the callback's CustomData.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Match3Engine;

public class UIBuyBoosterWindow : UIPopupWindow
{
    public RectTransform BoosterContainer;
    public TMP_Text CoinsCount;
    public Button addB;
    public Button substractB;

    [SerializeField]
    private TMP_Text _counterTextElement;

    private BoosterType _currBooster;
    private int _currentAmount;
    private int _coinsPerBooster;
    private int TotalPrice { get {return _currentAmount * _coinsPerBooster;} }

    public override void OpenWindow()
    {
        base.OpenWindow();
        BringToTheForeground();
        Match3Engine.ControlAssistant.LockInput();
    }


    /// <summary>
    /// Resets the count to 1, replaces the shown booster and attaches the +/- listeners. Buy, close
    /// and RefreshCount remove those listeners, so a later SetData does not add second copies.
    /// </summary>
    public UIPopupWindow SetData(BoosterType boosterType, int coins)
    {  
        _currBooster = boosterType;
        _currentAmount = 1;
        _coinsPerBooster = coins;
        foreach(Transform child in BoosterContainer)
        {
            Object.Destroy(child.gameObject);
        }
        RectTransform staff = GameObject.Instantiate(ResourceManager.GetResource<RectTransform>("UI/Match3/Boosters/" + _currBooster.ToString(), string.Empty));
        staff.SetParent(BoosterContainer, false);
        UpdateTexts();
        addB.onClick.AddListener(AddBooster);
        substractB.onClick.AddListener(SubstractBooster);
        return this;
    }

    public void AddBooster()
    {
        // Clamping keeps the count within 1..99, so pressing + at 99 leaves it at 99 and - at 1
        // leaves it at 1.
        _currentAmount = Mathf.Clamp(_currentAmount + 1, 1, 99);
        UpdateTexts();
    }

    public void SubstractBooster()
    {
        _currentAmount = Mathf.Clamp(_currentAmount - 1, 1, 99);
        UpdateTexts();
    }

    public void ButtonBuyAction()
    {
        this.CloseWindow(new PopupCallbackParameters()
        {
            CallbackType = PopupCallbackType.Accepted,
            CustomData = _currentAmount
        });
        // Input is unlocked after CloseWindow, so it also stays locked while the accept callback
        // runs.
        Match3Engine.ControlAssistant.UnlockInput();
        RemoveButsListener();
    }

    public void ButtonCloseAction()
    {
        this.CloseWindow(new PopupCallbackParameters()
        {
            CallbackType = PopupCallbackType.Denied
        });
        Match3Engine.ControlAssistant.UnlockInput();
        RemoveButsListener();
    }

    private void UpdateTexts()
    {
        CoinsCount.text = TotalPrice.ToString();
        _counterTextElement.text = _currentAmount.ToString();
    }

    public void RefreshCount()
    {
        _currentAmount = 1;
        UpdateTexts();
        RemoveButsListener();
    }

    private void RemoveButsListener()
    {
        addB.onClick.RemoveAllListeners();
        substractB.onClick.RemoveAllListeners();
    }
}
