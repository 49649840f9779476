/*
 * Asset that holds the Facebook share configuration: the link used by the iOS sharer, a switch
 * that disables sharing, and per-type entries from which localized share params are built.
 */
using System.Linq;
using UnityEngine;

// Основной класс хранющий настройки для поделиться
public class SocialSettings : ScriptableObject
{
    public string FBWebGLLink;

    public bool DisableFBSharing;

    [SerializeField]
    private SocialShareSettings[] _shareSettings;

    public SocialShareSettings GetSocialShareSettings(SocialShareType type)
    {
        // The first entry with a matching type wins; the result is null when no entry matches.
        return _shareSettings.FirstOrDefault(x=>x.type == type);
    }

    public SocialShareParams GetSocialShareParams(SocialShareType type, string id)
    {
        // Uses the current language; the overload below accepts an explicit one.
        return GetSocialShareParams(type, id, Language.CurrentLanguage());
    }

    public SocialShareParams GetSocialShareParams(SocialShareType type, string id, LanguageCode langCode)
    {
        return new SocialShareParams(GetSocialShareSettings(type), id, langCode);
    }
}
