/*
 * Reports one achievement through the Achievements singleton and finishes straight away.
 * ForceFinish reports before calling the base force-finish, so the achievement is reported whether
 * the action runs normally or is cut short.
 */
namespace XMLScriptableObjectTools
{
	/// <summary>
	/// Represent the Sc Action class which unlocks the game achievements.
	/// </summary>
	public class UnlockAchievementAction : ScActionBase
	{
		/// <summary>
		/// Sets the achievement Id.
		/// </summary>
		public SocialServices.AchievementIds achievementId;

		/// <summary>
		/// This method is called when action starts.
		/// </summary>
		public override void Start()
		{
			base.Start();
			UnlockAchievement();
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
			UnlockAchievement();
			base.ForceFinish();
		}

		/// <summary>
		/// Unlocks the Achievement.
		/// </summary>
		private void UnlockAchievement()
		{
			// With no Achievements instance the report is skipped, and Start still calls Finish.
			if (MonoSingleton<Achievements>.HasInstance)
			{
				MonoSingleton<Achievements>.Instance.TryReportAchievement(achievementId);
			}
		}
	}
}
