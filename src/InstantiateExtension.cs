/*
 * Clones a component's object, activates it and places it in the hierarchy. The overloads choose
 * the parent, where the world position comes from, and which sibling slot the clone takes.
 */
using UnityEngine;

public static class InstantiateExtension
{

    /// <summary>
    /// The clone keeps the original's parent, position, rotation and scale, and always becomes the
    /// first sibling.
    /// </summary>
    public static T InstantiateClone<T>(this Object component, T item) where T : Component
    {
        T t = Object.Instantiate(item) as T;

        // Activation happens after reparenting, so a clone of an inactive template still shows.
        t.transform.SetParent(item.transform.parent);
        t.gameObject.SetActive(true);
        t.transform.position = item.transform.position;
        t.transform.rotation = item.transform.rotation;
        t.transform.localScale = item.transform.localScale;
        t.transform.SetAsFirstSibling();
        return t;
    }

    /// <summary>
    /// The clone sits under the given parent at the parent's world position, with the original's
    /// rotation and local scale; it defaults to the last sibling.
    /// </summary>
    public static T InstantiateClone<T>(this Object component, T item, Transform parent, Sibling sibling = Sibling.SetAsLastSibling) where T : Component
    {
        T t = Object.Instantiate(item) as T;

        t.transform.SetParent(parent);
        t.gameObject.SetActive(true);
        t.transform.position = parent.transform.position;
        t.transform.rotation = item.transform.rotation;
        t.transform.localScale = item.transform.localScale;
        switch (sibling)
        {
            case Sibling.SetAsFirstSibling:
                t.transform.SetAsFirstSibling();
                break;
            case Sibling.SetAsLastSibling:
                t.transform.SetAsLastSibling();
                break;
            // SetParent already appends the clone as the last child, so other Sibling values leave
            // it there.
            default:
                break;
        }
        return t;
    }
    public static T InstantiateClone<T>(this Object component, T item, Sibling sibling) where T : Component
    {
        T t = Object.Instantiate(item) as T;

        t.transform.SetParent(item.transform.parent);
        t.gameObject.SetActive(true);
        t.transform.position = item.transform.position;
        t.transform.rotation = item.transform.rotation;
        t.transform.localScale = item.transform.localScale;

        switch (sibling)
        {
            case Sibling.SetAsFirstSibling:
                t.transform.SetAsFirstSibling();
                break;
            case Sibling.SetAsLastSibling:
                t.transform.SetAsLastSibling();
                break;
            default:
                break;
        }
        return t;
    }
}
