// Where the invitation of Facebook friends was opened from (sent to analytics with the invite).
public enum InvitationType
{
    MainScene,
    ReminderBetweenLevels,
    ReminderLivesPopup,
    Reward
}
