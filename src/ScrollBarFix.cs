/*
 * Resets the scrollbar handle size to zero late in every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollBarFix : MonoBehaviour
{
    private const float DELAY = 0.01f;
    public Scrollbar scrollbar;

    void LateUpdate()
    {
        scrollbar.size = 0;
    }
}
