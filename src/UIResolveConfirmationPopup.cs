/*
 * Confirmation popup whose two texts are localized templates, named by serialized keys and
 * formatted with the save's level and coins.
 */
using System;

using TMPro;

using UnityEngine;

public class UIResolveConfirmationPopup : UISimplePopupWindow
{
    [SerializeField]
    private string _levelTextKey;
    [SerializeField]
    private string _coinsTextKey;

    [SerializeField]
    private TMP_Text _levelTextElement;
    [SerializeField]
    private TMP_Text _coinsTextElement;

    public void SetData(SavesMainData md)
    {
        _levelTextElement.text = String.Format(Language.Get(_levelTextKey, "Predefined"), md.level);
        _coinsTextElement.text = String.Format(Language.Get(_coinsTextKey, "Predefined"), md.coins);
    }
}
