/*
 * Shows a floating hint for a building skin option, placed above the hovered element, and hides it
 * again. ShowHint returns at once when customization is free, so nothing changes in that case.
 * Otherwise it sets a localized title and picks one of three footers. A purchased option shows the
 * purchased marker. A non-purchasable option shows no footer. Any other option shows a formatted
 * price.
 */
using UnityEngine;
using TMPro;

public class UICustomizeBuildingHint : MonoBehaviour
{
    public TMP_Text titleTextElement;

    public TMP_Text priceTextElement;

    public GameObject goAlreadyPurchased;

    public GameObject goPrice;

    public void ShowHint(UICustomizeBuildingElement customizeBuildingElement, bool freeCustomization)
    {
        if (freeCustomization)
            return;
        gameObject.SetActive(true);
        // Only x follows the element; the hint keeps its own y, and the two-argument Vector3 sets
        // z to 0.
        transform.position = new Vector3(customizeBuildingElement.transform.position.x, transform.position.y);
        var skinOption = customizeBuildingElement.SkinOption;
        // The lookup key is "BuildingId.Name" in the "Buildings" table.
        var languageTitle = Language.Get($"{skinOption.BuildingId}.{skinOption.Name}", "Buildings");
        titleTextElement.text = languageTitle;
        if (freeCustomization)
        {
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(false);
        }
        else if (skinOption.Purchased)
        {
            // An owned skin shows the purchased marker instead of a price.
            goAlreadyPurchased.SetActive(true);
            goPrice.SetActive(false);
        }
        else if (skinOption.NotPurchasable)
        {
            // A skin that cannot be bought shows only its title, with no marker and no price.
            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(false);
        }
        else
        {
            var fraseFotPrice = Language.Get("Custmoization.PriceFmt", "Common");
            // The localized pattern takes the price as argument {0}.
            var phrase = string.Format(fraseFotPrice, skinOption.Price);
            priceTextElement.text = phrase;


            goAlreadyPurchased.SetActive(false);
            goPrice.SetActive(true);
        }
    }

    public void HideHint()
    {
        gameObject.SetActive(false);
    }
}
