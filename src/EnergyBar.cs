/*
 * Drives a vertical fill bar from a 0 to 1 Value that other code sets. Each frame, Update checks
 * whether Value has changed and, if so, rescales the liquid, moves and widens the top border,
 * moves the rainbow and fades its backlight. The rest of the methods start and stop animations on
 * the rainbow: flashing when full, an appear-then-idle refresh, plain show and hide, and a switch
 * to the x3 score marker.
 */
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public Transform topBorder;
    public RectTransform rainbow;
    public SpriteRenderer rainbowBacklight;
    public RectTransform liquid;
    public ParticleSystem bubblesPS;
    public ParticleSystem rainbowPS;
    
    public AnimationCurve topBorderWidthCurve;
    public float Value;

    public float rainbowTopShift;
    public float rainbowBottomShift;

    public float topShift;
    public float bottomShift;

    public float liquidMinHeight;
    public float liquidMaxHeight;

    [Range (0f, 1f)] public float backlightMinOpacity;
    [Range (0f, 1f)] public float backlightMaxOpacity;

    public GameObject x3Score;
    public ParticleSystem x3Effect;

    int _prevScreenHeight;

    int _prevScreenWidth;
    

    /// <summary>
    /// Starts at -1 so the first Update after load always lays out the bar, even when Value is 0.
    /// </summary>
    private float prevVal = -1;
    private bool _isx3ScoreActive;

    private void Update()
    {
        if (Value != prevVal)
        {
            // Out-of-range input is written back clamped, so Value itself never stays outside 0 to
            // 1. For example, 1.4 becomes 1, and the next frame sees no change.
            Value = prevVal = Mathf.Clamp01(Value);

            if (Value == 0)
            {
                // An empty bar stops the bubbles and clears the ones already emitted. Any positive
                // value restarts them only if they are fully stopped, so playback is not restarted
                // every time Value changes.
                bubblesPS.Stop();
                bubblesPS.Clear(true);
            }
            else
            {
                if (bubblesPS.isStopped)
                {
                    bubblesPS.Play();
                }
            }

            // Liquid height is a straight lerp, e.g. min 10, max 110 and Value 0.5 give 60.
            liquid.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(liquidMinHeight, liquidMaxHeight, Value));

            var pos = topBorder.transform.localPosition;
            pos.y = Mathf.Lerp(bottomShift, topShift, Value);
            topBorder.transform.localPosition = pos;

            topBorder.transform.localScale = new Vector3(topBorderWidthCurve.Evaluate(Value), 1, 1);

            var rainbowPos = rainbow.localPosition;
            // The rainbow follows the top border's height but is held between rainbowBottomShift
            // and rainbowTopShift, so it stops at those limits near an empty or full bar.
            rainbowPos.y = Mathf.Clamp(pos.y, rainbowBottomShift, rainbowTopShift);
            rainbow.localPosition = rainbowPos;

            rainbowBacklight.color = new Color(1f, 1f, 1f, Mathf.Lerp (backlightMinOpacity, backlightMaxOpacity, Value));
        }
    }

    public Vector3 GetChipBornPos()
    {
        return rainbow.position;
    }

    public void PlayFilledAnim()
    {
        Animation anim = rainbow.GetComponent<Animation>();
        anim.Play("Flashing");

        rainbowPS.Play();
    }

    public void StopFilledAnim()
    {
        rainbow.GetComponent<Animation>().Stop();

        rainbowPS.Stop();
    }

    public void PlayRefreshAnim()
    {
        ShowRainbow();
        StartCoroutine(PlayRefreshAnimRoutine());
    }

    System.Collections.IEnumerator PlayRefreshAnimRoutine()
    {
        var anim = rainbow.GetComponent<Animation>();
        anim.Play("Appear");

        // Waits until the Appear clip finishes before switching to the looping Idle clip.
        var wait = new WaitWhile(() => anim.isPlaying);
        yield return wait;
        anim.Play("Idle");
    }

    public void HideRainbow()
    {
        rainbow.gameObject.SetActive(false);
        rainbowBacklight.gameObject.SetActive(false);
    }
    
    public void ShowRainbow()
    {
        rainbow.gameObject.SetActive(true);
        rainbowBacklight.gameObject.SetActive(true);
    }

    /// <summary>
    /// Showing the x3 marker hides the rainbow, and hiding the marker shows it again. The effect
    /// plays whichever way status goes.
    /// </summary>
    public void SetX3Score(bool status)
    {
        IsX3ScoreActive = status;
        x3Score.SetActive(status);
        rainbow.gameObject.SetActive(!status);
        x3Effect.Play();
    }

    public bool IsX3ScoreActive
    {
        get{ return _isx3ScoreActive; } 
        set{ _isx3ScoreActive = value; }
    }
}
