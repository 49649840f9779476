/*
 * Window type with no members of its own beyond its base window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISimpleWindow : UIBaseWindow
{


}
