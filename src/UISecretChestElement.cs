/*
 * Represents one roulette offer in a shop tab, identified by its serialized roulette id. SetData
 * must run before the gift, info and play actions, since each of them reads the stored roulette.
 * Playing closes the bank popup and opens the roulette window for this roulette, with or without
 * the gift flag. Each time the element is enabled, its animation plays after the configured delay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UISecretChestElement : MonoBehaviour
{
    [SerializeField] private string _rouletteId;
    [SerializeField] private Animation _anim;
    [SerializeField] private float _delay;
    [SerializeField] private Button _button;
    [SerializeField] private TMP_Text _priceTextElement;
    [SerializeField] private string _textKeyGift;

    private Roulette _roulette;

    private void OnEnable()
    {
        // The delay is scheduled on every enable, and the null check allows elements without an
        // animation.
        InvokeHelper.Invoke(() =>
        {
            if (_anim != null)
                _anim.Play();
        } , _delay);
    }

    public string GetRouletteId()
    {
        return _rouletteId;
    }

    public void SetData(Roulette roulette)
    {
        _roulette = roulette;
        // Without a purchasable product the price label keeps whatever text it already had.
        var product = _roulette.GetIAPProduct();
        if (product != null)
        {
            _priceTextElement.text = string.Format("{0} {1}", product.GetPrice(), product.GetCurrency());
        }
    }

    public void SetGiftMode()
    {
        // Swaps the price for the gift caption only when a gift is available; otherwise the price
        // set by SetData stays.
        var isFree = MonoSingleton<GameController>.Instance.Roulette.IsGiftAvailable(_roulette);
        if (isFree)
        {
            _priceTextElement.text = Language.Get(_textKeyGift, "Common");
        }
    }

    public void OnPlayButtonClick()
    {
        OpenRoulettePopup();
    }

    public void OnPlayButtonClickWithGift()
    {
        OpenRoulettePopup(true);
    }

    public void OnInfoButtonClick()
    {
        var infoPopUp = UIMainController.Instance.GetWindow<UIInformationPopup>("InformationPopup");
        infoPopUp.Initialize(_roulette.InfoAssetId);
        infoPopUp.OpenPopup((x) => { });
    }

    public Button GetButton()
    {
        return _button;
    }

    /// <summary>
    /// The bank popup is closed first, then the roulette window is opened and given this roulette
    /// and the gift flag.
    /// </summary>
    private void OpenRoulettePopup(bool useGift = false)
    {
        UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup").CloseWindow();
        var roulettePopup = UIMainController.Instance.GetWindow<UIRouletteWindow>("Roulette");
        roulettePopup.OpenWindow();
        roulettePopup.SetData(_roulette, useGift);
    }
}
