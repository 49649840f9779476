// Kind of ad an IAdsProvider shows; the game only shows rewarded videos.
public enum AdType
{
    RewardedVideo
}
