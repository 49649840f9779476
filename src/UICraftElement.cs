/*
 * Writes the two counts as "available/craft": 3 and 5 display as "3/5".
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICraftElement : MonoBehaviour
{
    public TextMeshProUGUI craftText;

    public void RefreshText(int availableCount, int craftCount)
    {
        craftText.text = availableCount + "/" + craftCount;
    }
}
