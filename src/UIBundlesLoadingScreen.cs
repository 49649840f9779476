using TMPro;

/// <summary>
/// Window that, while open, keeps a text element updated with the location controller's
/// loading-progress string through a UIUpdater. The updater starts on open and stops on close.
/// </summary>
public class UIBundlesLoadingScreen : UIBaseWindow
{
    public TMP_Text progressTextElement;

    public UIUpdater progressTextUpdater;

    public override void OpenWindow()
    {
        progressTextUpdater.StartUpdater(UpdateProgressText);
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        progressTextUpdater.StopUpdater();
        base.CloseWindow();
    }

    private void UpdateProgressText()
    {
        LocationController locations = MonoSingleton<GameController>.Instance.Locations;
        // Skips the refresh while GameController has no location controller yet.
        if (locations != null)
        {
            progressTextElement.text = locations.GetLoadingProgressString();
        }
    }
}
