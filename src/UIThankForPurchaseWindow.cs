/*
 * Window type with no behavior of its own beyond UIBaseWindow.
 */
using UnityEngine;

public class UIThankForPurchaseWindow : UIBaseWindow{}
