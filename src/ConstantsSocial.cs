/// <summary>
/// Holds per-platform leaderboard identifiers for levels completed, as mutable strings.
/// </summary>
public static class ConstantsSocial
{
    public static string LEADERBOARD_LEVELS_ID_ANDROID = "YOUR_ANDROID_LEADERBOARD_ID";
    public static string LEADERBOARD_LEVELS_ID_IOS = "levels_completed";
}
