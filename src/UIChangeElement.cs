using System;
using UnityEngine.UI;

/// <summary>
/// Backgrounds of one tournament tab in UITournamentRatingWindow, shown only for the selected tab.
/// </summary>
[Serializable]
public class UIChangeElement
{
    public Image topButBg;
    public Image mainBG;
    public Image timerBg;
}
