/// <summary>
/// Kind of interface message that UIMainController.NotifyActiveWindows hands to every active
/// window (see UIEventsArgs and its subclasses for the values each one carries).
/// </summary>
public enum UIEventType
{
    CoinsUpdated,
    StarsUpdated,
    FrendiesUpdated,
    SilverKeysUpdated,
    HeartsUpdated,
    ProgressLoaded,
    Match3LevelUpdated,
    UpdateFrendiesIcon,
    MagicBoxUpdated,
    MailAdded,
    MailRemoved,
    MessagesCounterUpdated,
    AdsUpdated,
    ChallengeUpdated,
    ConnectionStatusChanged,
    GameEventStarted,
    GameEventCompleted,
    OffersExpired,
    ProductPurchased,
    PNRewardUpdated,
    PetIconUpdated,
    PlantIconUpdated,
    RouletteUpdated,
    SelectFriend,
    SocialPostShared,
    TournamentUpdated,
    TournamentExpired,
    UINotificationsUpdated
}
