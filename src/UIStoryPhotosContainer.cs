/*
 * Keeps a pooled set of story photo views in sync with the journal, keyed by photo id.
 */
using UnityEngine;

public class UIStoryPhotosContainer : UIContainerWithPool<UIStoryPhoto, StoryPhoto>
{
    protected override string GetKey(StoryPhoto origin)
    {
        return origin.Id;
    }

    /// <summary>
    /// Adds views only for photos not yet present and refreshes the image of every returned photo;
    /// views for photos no longer returned are left as they are.
    /// </summary>
    public void UpdateContainer()
    {
        var all = MonoSingleton<GameController>.Instance.Journal.GetAllStoryPhotos();

        foreach (var storyPhoto in all)
        {
            if (!Contains(storyPhoto))
            {
                Add(storyPhoto, false);
            }

            GetByOrigin(storyPhoto).UpdateImage();
        }
    }
}
