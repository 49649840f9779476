// Stand-in for the SimpleGC Game Center plugin: a plain stand-in of a sign-in service, no network.
// AuthenticateUser signs in the local player at once; completed achievements are kept while signed in.
using System.Collections.Generic;

public class SimpleGC
{
    private static readonly SimpleGC _instance = new SimpleGC();

    private readonly HashSet<string> _completedAchievements = new HashSet<string>();
    private bool _authenticated;

    public static SimpleGC Instance
    {
        get { return _instance; }
    }

    public void AuthenticateUser()
    {
        _authenticated = true;
    }

    public void AchievementCompleted(string achievementId)
    {
        if (_authenticated)
        {
            _completedAchievements.Add(achievementId);
        }
    }
}
