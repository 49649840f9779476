/*
 * Adds a view for each fragment whose Id-based key is not yet in the container, then repositions
 * and re-sprites every view, including ones added earlier.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPhotoFragmentsContainer : UIContainer<UIPhotoFragment, PhotoFragment>
{
    protected override string GetKey(PhotoFragment origin) => origin.Id.ToString();
    
    public void UpdateContainer(IEnumerable<PhotoFragment> fragments)
    {
        foreach (var f in fragments)
        {
            if(!Contains(f))
            {
                Add(f, false);
            }
        }
        Foreach(x => x.UpdateFragment());
    }
}
