/*
 * The saves block of Facebook invitations: how many friends the player invited, whether all of them
 * were invited, and who invited the player (the social id from the install link and the Facebook id
 * of the first friend whose invitation request reached the player).
 */
using GameDevWare.Serialization;

[TypeSerializer(typeof(InvitationHistorySerializer))]
public class InvitationHistory
{
	[ExtendedDataMember("Invites", null, DataMemberSerializationOptions.Optional)]
	public int FriendsInvited { get; set; }

	[ExtendedDataMember("AllInvited", null, DataMemberSerializationOptions.Optional)]
	public bool AllFriendsInvited { get; set; }

	[ExtendedDataMember("InviterSocialId", null, DataMemberSerializationOptions.Optional)]
	public string InviterSocialId { get; set; }

	[ExtendedDataMember("FBInviterId", null, DataMemberSerializationOptions.Optional)]
	public string FBInviterId { get; set; }

	public InvitationHistory()
	{
	}

	/// <summary>
	/// Keeps the first inviter found: once set, later invitation requests do not replace it.
	/// </summary>
	public void UpdateFBInviterId()
	{
		if (!string.IsNullOrEmpty(FBInviterId) || !SocialController.HasInstance)
			return;

		var platform = MonoSingleton<SocialController>.Instance.FriendsPlatform;
		if (platform == null)
			return;

		string inviterId = platform.GetFBInviterId();
		if (!string.IsNullOrEmpty(inviterId))
			FBInviterId = inviterId;
	}
}
