/*
 * Switches a target image among a fixed set of serialized sprites by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteVariants : MonoBehaviour
{
    [SerializeField] private Sprite[] _sprites;
    [SerializeField] private Image _image;


    public void SwitchToVariant(int index)
    {
        // The index must lie within the _sprites array.
        _image.sprite = _sprites[index];
    }

}
