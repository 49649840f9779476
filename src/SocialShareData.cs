/*
 * Immutable record of whether something can be shared, and under which type and id.
 */
using UnityEngine;

public struct SocialShareData
{
    #region STATIC
    /// <summary>
    /// The default value has isShareable false, the default type and a null id.
    /// </summary>
    public static readonly SocialShareData NOT_SHAREABLE = new SocialShareData();
    #endregion

    public readonly bool isShareable;

    public readonly SocialShareType type;

    public readonly string id;

    /// <summary>
    /// Every value built with this constructor is shareable, and id defaults to an empty string.
    /// </summary>
    public SocialShareData(SocialShareType pType, string pId = "")
    {
        isShareable = true;
        type = pType;
        id = pId;
    }
}
