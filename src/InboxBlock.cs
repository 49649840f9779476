/// <summary>
/// The part of the lives inbox popup that is shown.
/// </summary>
public enum InboxBlock
{
	requestsBlock,
	lostConnectionBlock,
	noFriendsBlock,
	noFBConectBlock
}
