using UnityEngine;

/// <summary>
/// One skin of a building: a child object named after the skin. SetSkin shows or hides it with its
/// parts (BuildingSkinChildItem) scaling in or out; ForceSetSkin switches it at once.
/// </summary>
public class BuildingSkinComponent : MonoBehaviour
{
    public float duration = 0.3f;

    private bool _hiding;

    public void SetSkin(bool active)
    {
        BuildingSkinChildItem[] items = GetComponentsInChildren<BuildingSkinChildItem>(true);

        if (active)
        {
            if (gameObject.activeSelf && !_hiding) { return; }

            bool fromZero = !gameObject.activeSelf;
            _hiding = false;
            gameObject.SetActive(true);
            foreach (BuildingSkinChildItem item in items)
            {
                item.Show(duration, fromZero);
            }
            return;
        }

        if (!gameObject.activeSelf || _hiding) { return; }

        if (items.Length == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        _hiding = true;
        int itemsLeft = items.Length;
        foreach (BuildingSkinChildItem item in items)
        {
            item.Hide(duration, () =>
            {
                itemsLeft--;
                if (itemsLeft == 0 && _hiding)
                {
                    _hiding = false;
                    gameObject.SetActive(false);
                }
            });
        }
    }

    public void ForceSetSkin(bool active)
    {
        _hiding = false;
        foreach (BuildingSkinChildItem item in GetComponentsInChildren<BuildingSkinChildItem>(true))
        {
            item.ResetItem();
        }
        gameObject.SetActive(active);
    }
}
