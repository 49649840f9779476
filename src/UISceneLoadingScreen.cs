/*
 * Scene loading window. On open it activates the themed skin object and takes that skin's tween
 * animation. While visible, a UIUpdater polls the current loading mode to drive the progress bar
 * and caption. Mode instances are created once and switched by enum, and closing stops the updater
 * and hides the hint. Reaching the close-animation and closed states reports scene loading
 * completion to GameController.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISceneLoadingScreen : UIBaseWindow
{
    public enum LoadingMode
    {
        Default = 0,
        Resources = 1,
        Locations = 2
    }

    [SerializeField]
    private TMP_Text versionTextElement;

    public float startDelay;

    public TMP_Text loadingTextElement;

    public Slider progressBar;

    public UIUpdater progressBarUpdater;

    public TMP_Text hintTextElement;

    public GameObject hintTextBackImage;

    public string[] hintTextKeys;

    public List<SkinObject> SkinObjects;

    private Tween _loadingTextTween;

    private BaseLoadingMode _currentLoadingMode;

    /// <summary>
    /// Each mode has one shared instance, so the mode-change check can compare references.
    /// </summary>
    private Dictionary<LoadingMode, BaseLoadingMode> _loadingModes = new Dictionary<LoadingMode, BaseLoadingMode>
    {
        {
            LoadingMode.Default,
            new DefaultLoadingMode()
        },
        {
            LoadingMode.Resources,
            new ResourcesLoadingMode()
        },
        {
            LoadingMode.Locations,
            new LocationsLoadingMode()
        }
    };

    protected override void CreateWindow()
    {
        base.CreateWindow();
        versionTextElement.text = GetVersionText();
        // Default mode is set at creation, so the updater always has a mode to poll.
        _currentLoadingMode = _loadingModes[LoadingMode.Default];
    }

    private string GetVersionText()
    {
        // Example output: "1.4 (210) bv=3", built from the app version, the build number and the
        // major bundle version.
        return string.Format("{0} ({1}) bv={2}", Application.version, ResourceManager.GetGeneralSettings().GetBuildNumber(), ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
    }

    private void SetLoadingSkin()
    {
        // An empty or null skin name falls back to the "default" skin object.
        string text = ResourceManager.GetGameSettings().GetCurrentTematicSkinName();
        if (string.IsNullOrEmpty(text))
        {
            text = "default";
        }
        foreach (SkinObject SkinObject in SkinObjects)
        {
            bool flag = SkinObject.name.Equals(text);
            SkinObject.gObj.SetActive(flag);
            if (flag)
            {
                // This replaces the window's animation with the matching skin's tween, so it has
                // to run before base.OpenWindow plays it. If no skin matches, the previous
                // animation stays.
                windowAnimation = SkinObject.gObj.GetComponent<UITweenWindowAnimation>();
            }
        }
    }

    public override void OpenWindow()
    {
        // The skin is only chosen when opening from hidden, so a reopen while visible keeps the
        // current skin.
        if (!IsWindowVisible())
        {
            SetLoadingSkin();
        }
        base.OpenWindow();
        AnimateLoadingText();
        progressBarUpdater.StartUpdater(UpdateProgressBar);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        KillLoadingTween();
        HideRandomHintText();
        progressBarUpdater.StopUpdater();
    }

    public void ChangeLoadingMode(LoadingMode loadingMode)
    {
        // An enum value missing from the dictionary throws KeyNotFoundException.
        BaseLoadingMode baseLoadingMode = _loadingModes[loadingMode];
        if (_currentLoadingMode != baseLoadingMode)
        {
            _currentLoadingMode = baseLoadingMode;
            // When hidden, the new mode is simply used by the next open.
            if (IsWindowVisible())
            {
                AnimateLoadingText();
                progressBarUpdater.StartUpdater(UpdateProgressBar);
            }
        }
    }

    public void ShowRandomHintText()
    {
        hintTextBackImage.SetActive(true);
        // The int overload of Random.Range excludes the upper bound, so the index always falls
        // within a non-empty array.
        string key = hintTextKeys[Random.Range(0, hintTextKeys.Length)];
        hintTextElement.text = Language.Get(key, "Predefined");
    }

    public void HideRandomHintText()
    {
        hintTextBackImage.SetActive(false);
    }

    public override void OnWindowStateChanged()
    {
        if (CurrentState == WindowState.Closed)
        {
            MonoSingleton<GameController>.Instance.SceneLoadingFinished();
        }
        else if (CurrentState == WindowState.CloseAnimation)
        {
            MonoSingleton<GameController>.Instance.SceneLoadingFinishedAnim();
        }
    }

    private void AnimateLoadingText()
    {
        KillLoadingTween();
    }

    private void KillLoadingTween()
    {
        if (_loadingTextTween != null)
        {
            _loadingTextTween.Kill();
            _loadingTextTween = null;
        }
    }

    private void UpdateProgressBar()
    {
        progressBar.value = _currentLoadingMode.GetProgressValue();
        UpdateProgresText();
    }

    private void UpdateProgresText()
    {
        string loadingStartAnimationText = _currentLoadingMode.GetLoadingStartAnimationText();
        loadingTextElement.text = string.Format("{0} {1}", loadingStartAnimationText, GetProgressText());
    }

    private string GetProgressText()
    {
        // Exact comparison with 1: the Default mode always returns 1, so it never shows a
        // percentage.
        if (_currentLoadingMode.GetProgressValue() == 1f)
        {
            return string.Empty;
        }
        // The percentage is truncated, not rounded. Example: 0.456 gives "(45%)", and a caption
        // then reads as the start text followed by "(45%)".
        return string.Format("({0}%)", (int)(_currentLoadingMode.GetProgressValue() * 100f));
    }
}
