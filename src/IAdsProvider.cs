// An ad network that shows rewarded videos; it reports the end of a show to GameController's AdsController.
public interface IAdsProvider
{
    void InitializeProvider();

    bool IsAdAvailable(AdType type);

    void ShowAdvertising(AdType type);
}
