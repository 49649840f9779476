/*
 * Unlocks one friend in the game controller's journal and finishes straight away. ForceFinish
 * unlocks before calling the base force-finish, so an action that is cut short still grants the
 * friend.
 */
namespace XMLScriptableObjectTools
{
	/// <summary>
	/// Represent the Sc Action class which unlocks the Journal Friend.
	/// </summary>
	public class UnlockJournalFriendAction : ScActionBase
	{
		/// <summary>
		/// Sets the friend Id.
		/// </summary>
		public string friendId;

		/// <summary>
		/// This method is called when action starts.
		/// </summary>
		public override void Start()
		{
			 base.Start();
			 UnlockJournalFriend();
			 Finish();
		}
		
		/// <summary>
		/// Finish this action execution its called after action is complete.
		/// </summary>
		public override void Finish()
		{
			 base.Finish();
		}

		/// <summary>
		/// This method is used to call finish method forcefully before the action is complete if needed.
		/// </summary>
		public override void ForceFinish()
		{
			 UnlockJournalFriend();
			 base.ForceFinish();
		}

		/// <summary>
		/// Unlocks the journal friend.
		/// </summary>
		private void UnlockJournalFriend()
		{
			// There is no instance check here, unlike in the achievement action; GameController's
			// Instance and its Journal are used directly.
			MonoSingleton<GameController>.Instance.Journal.UnlockJournalFriend(friendId);
		}
	}
}
