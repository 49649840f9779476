/*
 * Rebuilds the pooled challenge list from the dictionary's values and ignores its keys. Each
 * element is keyed by the challenge's hash code as a string.
 */
using System.Collections.Generic;

public class UIChallengesInboxContainer : UIContainerWithPool<UIDailyChallengeItem, DailyChallenge>
{
    public void UpdateContainer (Dictionary<string, DailyChallenge> challenges)
    {
        Clear();
        foreach ( var request in challenges )
        {
            Add( request.Value );
        }
    }

    protected override string GetKey( DailyChallenge origin )
    {
        return origin.GetHashCode().ToString();
    }
}
