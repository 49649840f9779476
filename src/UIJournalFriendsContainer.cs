/*
 * Syncs pooled elements with the journal's friends by Id without clearing first, so existing
 * elements are reused and refreshed.
 */
using UnityEngine;

public class UIJournalFriendsContainer : UIContainerWithPool<UIJournalFriend, JournalFriend>
{
    protected override string GetKey( JournalFriend origin )
    {
        return origin.Id;
    }

    public void UpdateContainer()
    {
        var journalFriends = GameController.Instance.Journal.GetAllJournalFriends();
        
        foreach ( JournalFriend friend in journalFriends )
        {
            if ( !Contains( friend ) )
            {
                Add( friend );
            }
            
            // Runs for new and existing entries alike.
            GetByOrigin( friend ).UpdateImage();
        }
    }
}
