/*
 * The languages the game has texts for. The name of each code is what the settings window shows
 * on its language buttons and what PlayerPrefs and the server keep (lower-cased there).
 */
public enum LanguageCode
{
    EN,
    RU,
    AR
}
