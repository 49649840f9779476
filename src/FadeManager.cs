/*
 * Screen fade between scenes: a full-screen CanvasGroup on the same object whose alpha goes to 1
 * (fade in: the screen is covered, input blocked) or to 0 (fade out) over the given time.
 * Instance is the one in the scene, or null when the scene has none.
 */
using System.Collections;
using UnityEngine;

public class FadeManager : MonoBehaviour
{
    [SerializeField] private CanvasGroup _canvasGroup;

    private Coroutine _fadeRoutine;

    public static FadeManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        if (_canvasGroup == null)
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Fade(bool fadeIn, float duration)
    {
        if (_canvasGroup == null)
        {
            return;
        }

        if (_fadeRoutine != null)
        {
            StopCoroutine(_fadeRoutine);
        }
        _fadeRoutine = StartCoroutine(FadeRoutine(fadeIn ? 1f : 0f, duration));
    }

    private IEnumerator FadeRoutine(float targetAlpha, float duration)
    {
        _canvasGroup.blocksRaycasts = true;

        float startAlpha = _canvasGroup.alpha;
        float passed = 0f;
        while (passed < duration)
        {
            passed += Time.deltaTime;
            _canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, passed / duration);
            yield return null;
        }

        _canvasGroup.alpha = targetAlpha;
        _canvasGroup.blocksRaycasts = targetAlpha > 0f;
        _fadeRoutine = null;
    }
}
