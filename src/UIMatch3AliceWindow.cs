/*
 * Shows either the happy or the sad character, activating one and deactivating the other.
 */
using UnityEngine;

public class UIMatch3AliceWindow : UIBaseWindow
{
    /// <summary>
    /// x positions for catHappyPos; tournament-ready users get -120, others 1130.
    /// </summary>
    private const int POS_X_DEFAULT = 1130;
    private const int POS_X_TOURNAMENT = -120;

    public UITweenMoveAnimation HappyAliceTrans;
    public UITweenMoveAnimation SadAliceTrans;
    public RectTransform catHappyPos;

    public void ShowAlice(bool happy)
    {
        BringToTheForeground();
        HappyAliceTrans.gameObject.SetActive(happy);
        SadAliceTrans.gameObject.SetActive(!happy);
        if (happy)
        {
            catHappyPos.localPosition = new Vector3(MonoSingleton<GameController>.Instance.IsUserReadyForTournaments()? POS_X_TOURNAMENT : POS_X_DEFAULT , 0f,0f);
            HappyAliceTrans.ShowElement();
        }
        else
        {
            SadAliceTrans.ShowElement();
        }
    }

    /// <summary>
    /// The matching object is activated before its hide animation so that animation has something
    /// visible to play on.
    /// </summary>
    public void HideAlice(bool happy)
    {
        HappyAliceTrans.gameObject.SetActive(happy);
        SadAliceTrans.gameObject.SetActive(!happy);
        if (happy)
        {
            HappyAliceTrans.HideElement();
        }
        else
        {
            SadAliceTrans.HideElement();
        }
    }
}
