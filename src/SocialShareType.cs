// What a social post shares; SocialSettings keeps one SocialShareSettings per type,
// and DevToDevSystem sends the number of the type, so the order is kept.
public enum SocialShareType
{
    LevelCompleted,
    LocationCompleted,
    PetUnlocked,
    PlantUnlocked
}
