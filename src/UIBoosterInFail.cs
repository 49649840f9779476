/*
 * Holds a text label and an image; it has no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBoosterInFail : MonoBehaviour
{
    public TextMeshProUGUI Label;
    public Image Image;
}
