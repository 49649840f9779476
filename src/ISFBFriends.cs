using System;
using System.Collections.Generic;

// The player's Facebook friends: the friends who play, loaded from the Graph API, and looked up by id.
public interface ISFBFriends
{
    void LoadFriends(Action<List<FacebookSocialPlatform.FBFriend>> callback = null);

    List<FacebookSocialPlatform.FBFriend> GetFriends();

    FacebookSocialPlatform.FBFriend GetFriendById(string id);
}
