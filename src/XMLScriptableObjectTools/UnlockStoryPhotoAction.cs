/*
 * Unlocks one story photo in the game controller's journal and finishes straight away. ForceFinish
 * unlocks before handing over to the base, so skipping the action still grants the photo.
 */
namespace XMLScriptableObjectTools
{
	/// <summary>
	/// Represent the Sc Action class which unlocks the Journal Story Photo.
	/// </summary>
	public class UnlockStoryPhotoAction : ScActionBase
	{
		/// <summary>
		/// Sets the photo Id.
		/// </summary>
		public string photoId;
		

		/// <summary>
		/// This method is called when action starts.
		/// </summary>
		public override void Start()
		{
			 base.Start();
			 UnlockStoyPhoto();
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
			 // Unlocking before base.ForceFinish follows the same order as Start: unlock first,
			 // then finish.
			 UnlockStoyPhoto();
			 base.ForceFinish();
		}

		/// <summary>
		/// Unlocks the journal story photo.
		/// </summary>
		private void UnlockStoyPhoto()
		{
			// photoId is passed unchanged to the journal, with no check for empty or missing
			// values here.
			MonoSingleton<GameController>.Instance.Journal.UnlockStoryPhoto(photoId);
		}
	}
}
