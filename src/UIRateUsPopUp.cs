/*
 * Rate-us popup. Opening it shrinks every star to zero scale and preselects five, and entering the
 * open state restarts each star's "open" tweens. A click sets the rating and shows that many
 * stars, and OK closes the popup and reports the rating with the location given to SetData.
 */
using DG.Tweening;
using Assets.Scripts.Core;
using UnityEngine;

public class UIRateUsPopUp : UIBaseWindow
{
    public GameObject[] rateStars;
    private const string OPEN_ANIMATION_NAME = "open";

    [ContextMenu("OpenWindow")]
    public override void OpenWindow()
    {
        base.OpenWindow();

        for (var i = 0; i < rateStars.Length; i++) rateStars[i].transform.localScale = Vector3.zero;

        // Preselecting 5 means OK pressed without a choice counts as a top rating.
        OnRateClick(5);
    }

    private RateUsLocation _location;

    public void SetData(RateUsLocation location)
    {
        _location = location;
    }

    public override void OnWindowStateChanged()
    {
        base.OnWindowStateChanged();

        if (CurrentState == WindowState.Open)
            for (var i = 0; i < rateStars.Length; ++i)
            {
                var anims = rateStars[i].GetComponents<DOTweenAnimation>();
                foreach (var anim in anims)
                {
                    anim.DORestartById(OPEN_ANIMATION_NAME);
                }
            }
    }

    private int _currentRate = 1;

    public void ClickOkButton()
    {
        CloseWindow();

        // Only ratings 4 and 5 mark rate-us as clicked, save all progress and run the rate-us
        // process; every rating is reported to analytics.
        if (_currentRate > 3)
        {
            MonoSingleton<StorageController>.Instance.Progress.EverClickRateUs = true;
            MonoSingleton<StorageController>.Instance.SaveAll(false);
            GameReminders.RateUsProcess(RateUsLocation.FromPopup);
        }

        if (MonoSingleton<AnalyticsController>.HasInstance)
            MonoSingleton<AnalyticsController>.Instance.TrackRateApp(_location, _currentRate);
    }

    public void OnRateClick(int num)
    {
        _currentRate = num;
        // Example: num 3 activates stars at indices 0, 1 and 2 and hides the rest.
        for (var i = 0; i < rateStars.Length; i++) rateStars[i].SetActive(i < _currentRate);
    }
}
