/*
 * Wraps one Facebook platform friend record in a single public field.
 */
using UnityEngine;
using UnityEngine.UI;

public class Friend {
	public FacebookSocialPlatform.FBFriend FriendInfo;
}
