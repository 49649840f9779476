/*
 * Unpooled friend list. UpdateContainer destroys all current elements, then adds one element per
 * Facebook friend, keyed by FriendId. A repeated FriendId makes Add throw.
 */
using System.Collections.Generic;
using static FacebookSocialPlatform;

public class UIFrendiesContainer : UIContainer<UIFrendies, Friend> {
	
    protected override string GetKey( Friend origin )
    {
        return origin.FriendInfo.FriendId;
    }

	public void UpdateContainer(IEnumerable<FBFriend> list)
	{
		ClearAllItems();
		
		foreach (FBFriend fbFriend in list)
		{
			var friend = new Friend();
			friend.FriendInfo = fbFriend;
			Add( friend );
		}
	}

    public void ClearAllItems()
    {
        Clear();
    }
}
