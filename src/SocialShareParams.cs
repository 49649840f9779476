// Структура для передачи между платофрмами и самим поделиться
public struct SocialShareParams
{
    private readonly SocialShareSettings sss;
    private readonly string id;
    private readonly string langCode;

    public SocialShareParams(SocialShareSettings pSSS, string pId, LanguageCode pLangCode)
    {
        sss = pSSS;
        id = pId;
        // Stores the enum name in lowercase, for example EN becomes en, and uses it as {1} in the
        // object and share link templates.
        langCode = pLangCode.ToString().ToLower();
    }

    /// <summary>
    /// sss is null in a default struct or when no settings entry was found, so every getter that
    /// reads it throws NullReferenceException.
    /// </summary>
    public SocialShareType GetShareType()
    {
        return sss.type;
    }

    public string GetShareId()
    {
        return id;
    }

    public string GetLocalizedTitle()
    {
        // The localized title template is formatted with the share id as {0}.
        return string.Format(Language.Get(sss.fbTitleTmpl, "Facebook"), id);
    }

    public string GetLocalizedSubject()
    {
        return string.Format(Language.Get(sss.fbDescTmpl, "Facebook"), id);
    }
    
    public string GetLocalizedBody()
    {
        return string.Format(Language.Get(sss.fbDescTmpl, "Facebook"), id);
    }

    public string GetImageName()
    {
        // fbImgTmpl is formatted with the id, so a template "level_{0}.png" with id "12" gives
        // "level_12.png".
        return string.Format(sss.fbImgTmpl, id);
    }

    public string GetImageURL()
    {
        // The URL is the base URL plus the same name GetImageName produces, so the two always
        // match.
        return ConstantsNetwork.GetBaseURL() + string.Format(sss.fbImgTmpl, id);
    }

    public string GetFBQuery()
    {
        return sss.fbQuery;
    }

    public string GetFBObjectParam()
    {
        return sss.fbObjectParam;
    }

    public string GetFBObjectURL()
    {
        // The template takes {0} as the id and {1} as the language code; "obj/{0}/{1}" with id
        // "12" and EN gives the base URL followed by "obj/12/en".
        return ConstantsNetwork.GetBaseURL() + string.Format(sss.fbOjbectURL, id, langCode);
    }

    public string GetFBShareLink()
    {
        return ConstantsNetwork.GetBaseURL() + string.Format(sss.fbShareLink, id, langCode);
    }
}
