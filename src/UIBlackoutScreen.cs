/*
 * Full-screen fade overlay with localized text, animated with DOTween. Show activates the screen,
 * fades the gradient and image alpha from 0 to 1, then reveals the text. HideBack fades the alpha
 * back to 0 and deactivates the object, while Hide only restarts the text's "close" animation.
 * Alpha is stored as a byte on the gradient and exposed to the tween as a value from 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UIBlackoutScreen : MonoBehaviour
{
    public TMP_Text textElement;
    public float animDuration = 1f;
    [SerializeField]
    private Image _imageComponent;
    [SerializeField]
    private Gradient _gradientComponent;
    [SerializeField]
    private GameObject[] _goTweens;
    [SerializeField]
    private GameObject _goText;

    private Tweener _topTweener;

    public void Show(string textKey)
    {
        this.gameObject.SetActive(true);
        this.textElement.gameObject.SetActive(false);
        textElement.text = Language.Get(textKey, "Dialogues");
        // Killing the running tween keeps an unfinished HideBack from deactivating the screen
        // after it has been shown again.
        if (_topTweener != null && _topTweener.IsActive())
            _topTweener.Kill();
        // Resets the start point so the fade always begins from transparent.
        _gradientComponent.bottomColor.a = 0;
        _topTweener = DOTween.To(GetAlpha, UpdateAlpha, 1, animDuration)
            .OnComplete(ShowTextElement);
        PlayTweeners("open");
    }

    public void Hide()
    {
        DOTween.Restart(_goText, "close");
    }

    public void HideBack()
    {
        _topTweener = DOTween.To(GetAlpha, UpdateAlpha, 0, animDuration)
            .OnComplete(SetGameObjectNotActive);
        PlayTweeners("close");
    }

    private float GetAlpha()
    {
        return _gradientComponent.bottomColor.a / 255f;
    }

    private void UpdateAlpha(float a)
    {
        // Example: a = 0.25 gives RoundToInt(63.75) = 64 for both gradient ends, and 64/255 ≈
        // 0.251 for the image.
        byte alpha = (byte)Mathf.RoundToInt(a * 255);
        _gradientComponent.bottomColor.a = alpha;
        _gradientComponent.topColor.a = alpha;
        Color c = _imageComponent.color;
        c.a = alpha / 255f;
        _imageComponent.color = c;
    }

    private void ShowTextElement()
    {
        this.textElement.gameObject.SetActive(true);
        DOTween.Restart(_goText, "open");
    }

    private void PlayTweeners(string animationName)
    {
        foreach (var goTween in _goTweens)
        {
            DOTween.Restart(goTween, animationName);
        }
    }

    private void SetGameObjectNotActive()
    {
        this.gameObject.SetActive(false);
    }
}
