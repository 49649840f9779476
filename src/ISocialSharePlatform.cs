// A platform that posts a share of the game to a social network (FacebookSocialSharePlatform and its subclasses).
public interface ISocialSharePlatform
{
    bool IsShareAvailable(SocialShareType type);

    void Share(SocialShareType type, string id);
}
