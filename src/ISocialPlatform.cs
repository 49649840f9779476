using System;

// A social network the player signs in to (FacebookSocialPlatform).
public interface ISocialPlatform
{
    void Login(Action callback);

    bool IsLoggedIn();

    string GetUserId();
}
