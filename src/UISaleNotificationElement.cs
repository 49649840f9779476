/*
 * Shows an icon for a bound special offer with its discount percentage. A click hides the icon and
 * opens that offer's window.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISaleNotificationElement : UIObject<SpecialOffer>
{
    [SerializeField] private TMP_Text _percentTextElement;

    protected override void OnOriginSet()
    {
        base.OnOriginSet();

        if (_percentTextElement != null)
        {
            // A percent of zero or less leaves the label blank instead of showing the offer's
            // percent text.
            _percentTextElement.text = Origin.Percent <= 0 ? string.Empty : Origin.GetPercentText();
        }
    }

    public void UpdateElement()
    {
        
    }
    
    public void OnIconClick()
    {
        // The icon hides itself before the offer window is requested.
        gameObject.SetActive(false);
        MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(Origin, new SourceParameters {sourceTypeId = "Default", sourceId = "SpecialOffer"},true);
    }
}
