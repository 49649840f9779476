using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress marker for pets with three layout variants: bottom, top and center. Only the chosen
/// variant is visible at a time. Text and the "passed" tint are written to all three variants
/// together, so switching the type later keeps the same content. The pet image is set separately.
/// </summary>
public class UIPetProgressElement : MonoBehaviour
{
    public enum PrElementType
    {
        Bottom,
        Top,
        Center
    }

    public GameObject BottomElement;

    public GameObject TopElement;

    public GameObject CenterElement;

    public Image PetSprite;

    /// <summary>
    /// Applies one fixed semi-transparent tint to every Image under all three variants. Inactive
    /// children are included through the true argument, so hidden variants are tinted as well.
    /// </summary>
    public void SetColor()
    {
        // An empty array simply skips the loop.
        Image[] componentsInChildren = BottomElement.GetComponentsInChildren<Image>(true);
        if (componentsInChildren.Length > 0)
        {
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                componentsInChildren[i].color = new Color32(90, 253, 84, 150);
            }
        }
        Image[] componentsInChildren2 = TopElement.GetComponentsInChildren<Image>(true);
        if (componentsInChildren2.Length > 0)
        {
            for (int j = 0; j < componentsInChildren2.Length; j++)
            {
                componentsInChildren2[j].color = new Color32(90, 253, 84, 150);
            }
        }
        Image[] componentsInChildren3 = CenterElement.GetComponentsInChildren<Image>(true);
        // Returning here ends the method with no further effect, the same as skipping the loop.
        if (componentsInChildren3.Length <= 0)
        {
            return;
        }
        for (int k = 0; k < componentsInChildren3.Length; k++)
        {
            componentsInChildren3[k].color = new Color32(90, 253, 84, 150);
        }
    }

    public void SetPetSprite(Sprite img)
    {
        PetSprite.sprite = img;
    }

    /// <summary>
    /// Writes the same text into every TMP_Text under all three variants, inactive ones included,
    /// so whichever variant is later shown already has it.
    /// </summary>
    public void SetTextValue(string text)
    {
        TMP_Text[] componentsInChildren = BottomElement.GetComponentsInChildren<TMP_Text>(true);
        if (componentsInChildren.Length > 0)
        {
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                componentsInChildren[i].text = text;
            }
        }
        TMP_Text[] componentsInChildren2 = TopElement.GetComponentsInChildren<TMP_Text>(true);
        if (componentsInChildren2.Length > 0)
        {
            for (int j = 0; j < componentsInChildren2.Length; j++)
            {
                componentsInChildren2[j].text = text;
            }
        }
        TMP_Text[] componentsInChildren3 = CenterElement.GetComponentsInChildren<TMP_Text>(true);
        if (componentsInChildren3.Length <= 0)
        {
            return;
        }
        for (int k = 0; k < componentsInChildren3.Length; k++)
        {
            componentsInChildren3[k].text = text;
        }
    }

    /// <summary>
    /// Hides all variants first so that exactly one stays active. A value outside the three cases
    /// leaves all of them hidden.
    /// </summary>
    public void SetElementType(PrElementType type)
    {
        DisableElements();
        switch (type)
        {
            case PrElementType.Bottom:
                BottomElement.SetActive(true);
                break;
            case PrElementType.Center:
                CenterElement.SetActive(true);
                break;
            case PrElementType.Top:
                TopElement.SetActive(true);
                break;
        }
    }

    private void DisableElements()
    {
        BottomElement.SetActive(false);
        CenterElement.SetActive(false);
        TopElement.SetActive(false);
    }

    /// <summary>
    /// Marking a step as passed only applies the tint. Nothing shown here reverts it.
    /// </summary>
    public void ChangeStatusToPassed()
    {
        SetColor();
    }
}
