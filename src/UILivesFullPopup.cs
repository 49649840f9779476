

/*
 * Declares a popup that adds nothing to the base popup window.
 */
using TMPro;

using UnityEngine;

public class UILivesFullPopup : UIPopupWindow
{
}
