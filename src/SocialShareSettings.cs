/*
 * Serializable per-type share entry; SocialShareParams fills its format strings with the share id
 * and language.
 */
using System;

// Базовый класс для определения настроек поделиться 
[Serializable]
public class SocialShareSettings
{
    public SocialShareType type;

    public string fbQuery;
    public string fbObjectParam;
    public string fbOjbectURL;
    public string fbTitleTmpl;
    public string fbDescTmpl;
    public string fbImgTmpl;

    public string fbShareLink;
}
