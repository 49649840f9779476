/*
 * Abstract base for special offer windows. Opening reports the window as shown to the special
 * offers controller and closing reports it hidden. The two-argument OpenWindow opens the window,
 * stores the offer and its SO, then calls UpdateElements to fill the title and description, which
 * subclasses extend.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBaseSpecialOfferPopup : UIBaseWindow
{
    [SerializeField] private TMP_Text _titleTextElement;
    [SerializeField] private TMP_Text _descriptionTextElement;

    protected SpecialOffer _specialOffer;
    protected SpecialOfferSO _specialOfferSO;

    public override void OpenWindow()
    {
        base.OpenWindow();

        MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(true);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(false);
    }

    /// <summary>
    /// Closes the window first, then uses the offer.
    /// </summary>
    public void OnBuyButtonClick()
    {
        CloseWindow();
        _specialOffer.Use();
    }
    
    /// <summary>
    /// The offer and SO are assigned after opening but before UpdateElements, which reads them.
    /// </summary>
    public virtual void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        OpenWindow();
        _specialOffer = specialOffer;
        _specialOfferSO = specialOfferSO;

        UpdateElements();
    }

    public virtual void UpdateElements()
    {
        _titleTextElement.text = _specialOfferSO.GetLocalizedTitleText();
        _descriptionTextElement.text = _specialOfferSO.GetLocalizedDescriptionText();
    }
}
