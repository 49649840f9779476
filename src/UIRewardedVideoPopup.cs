/*
 * Offer popup for a rewarded ad: the caller supplies an ad unit and location, the text shows that
 * unit's coin amount, and yes shows the ad and then closes.
 */
using TMPro;
using UnityEngine;

public class UIRewardedVideoPopup : UIBaseWindow
{
    private AdUnit _unit;
    private AdLocation _location;

    [SerializeField] private string _textKey;
    [SerializeField] private TMP_Text _textElement;

    public RectTransform startPointOfCoinAnim;

    public void OpenWindow(AdUnit unit, AdLocation location)
    {
        _unit = unit;
        _location = location;

        // With a null unit nothing opens, although the stored unit and location are still
        // overwritten.
        if (_unit != null)
        {
            OpenWindow();

            UpdateTextElement();
        }
    }

    public void OnYesButtonClick()
    {
        GameController.Instance.Ads.ShowAd(_unit, _location);
        CloseWindow();
    }

    private void UpdateTextElement()
    {
        // Looks up the key in the Common localization table and inserts the unit's coin amount
        // into its format placeholder.
        _textElement.text = string.Format(Language.Get(_textKey, "Common"), _unit.GetCoinsAmount());
    }
}
