/*
 * Declares a window with no behaviour beyond the base window.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIPonyComingSoon : UIBaseWindow
{
}
