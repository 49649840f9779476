/*
 * Lists a combined special offer's mini packs, creating one child element per pack at the matching
 * placement slot each time the window opens with an offer.
 */
using Match3Engine;
using UnityEngine;

public class UICombinedSpecialOfferPopup : UIBaseSpecialOfferPopup
{
    [SerializeField]
    private UIElementPlacement _childOffersPlacement;

    /// <summary>
    /// Starts empty, so the first rebuild has nothing to destroy.
    /// </summary>
    private UISpecialOfferElement[] _elements = new UISpecialOfferElement[0];

    public override void OpenWindow(SpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        base.OpenWindow(specialOffer, specialOfferSO);
        UpdateChildElements();
    }

    public void UpdateChildElements()
    {
        if (_childOffersPlacement != null)
        {
            //clear
            for (int i = 0; i < _elements.Length; i++)
            {
                // Previous children are destroyed right away, so repeated openings replace the
                // elements instead of stacking them.
                DestroyImmediate(_elements[i].gameObject);
            }

            // Both the offer and its SO must be the combined types; the as-casts give null for any
            // other type.
            CombinedSpecialOffer so = _specialOffer as CombinedSpecialOffer;
            CombinedSpecialOfferSO combined = _specialOfferSO as CombinedSpecialOfferSO;

            int count = so.miniPacks.Length;
            _elements = new UISpecialOfferElement[count];

            for (int i = 0; i < _elements.Length; i++)
            {
                GameObject prefab = combined.GetMiniPackElementPrefab().gameObject;

                // Pack i goes under positions[i], so the placement needs at least as many
                // positions as there are mini packs; passing false keeps the prefab's local layout
                // under the new parent.
                _elements[i] = Instantiate(prefab, _childOffersPlacement.positions[i], false).GetComponent<UISpecialOfferElement>();

                AssetReferenceUtils.LoadAssets(_elements[i].gameObject);
                _elements[i].SetParentPopup(this);
                UpdateElement(_elements[i], so.miniPacks[i]);
            }
        }
    }

    private void UpdateElement(UISpecialOfferElement element, SpecialOfferMiniPack mp)
    {
        element.SetMiniPack(_specialOffer, mp);
    }
}
