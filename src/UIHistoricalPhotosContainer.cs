
/// <summary>
/// Syncs pooled elements with the journal's historical photos by Id. Missing photos get an element
/// and every listed photo's image is refreshed. Elements for photos that are no longer listed stay
/// in place.
/// </summary>
public class UIHistoricalPhotosContainer : UIContainerWithPool<UIHistoricalPhoto, HistoricalPhoto>
{
    protected override string GetKey( HistoricalPhoto origin )
    {
        return origin.Id;
    }

    public void UpdateContainer()
    {
        var photos = GameController.Instance.Journal.GetAllHistoricalPhotos();

        foreach ( HistoricalPhoto photo in photos )
        {
            if ( !Contains( photo ) )
            {
                Add( photo );
            }
            
            GetByOrigin( photo ).UpdateImage();
        }
    }
}
