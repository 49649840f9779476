/*
 * Forces a layout rebuild by deactivating and reactivating its own GameObject.
 */
using UnityEngine;

public class UIAdvancedLayoutGroup : MonoBehaviour
{
    public void RebuildLayout()
    {
        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }
}
