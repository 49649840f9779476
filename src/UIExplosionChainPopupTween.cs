/*
 * Plays a short chain-explosion label. A random gradient is applied, then the text pops to
 * scales[length] and fades in over 0.1s. It holds for 0.5s, then shrinks to 0.9 while fading out
 * over 0.2s. The object destroys itself when the 0.8s sequence ends.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

public class UIExplosionChainPopupTween : UIElementBaseAnimation 
{
    public Vector3 pos;
    /// <summary>
    /// Must be a valid index into scales; it also picks the localization key, so 3 gives "BoomX3".
    /// </summary>
    public int length;
    public float[] scales;
    public TMP_ColorGradient[] colors;

    private bool _animate;

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        _animate = true;
        
        TMP_Text text = GetComponentInChildren<TMP_Text>();
        text.text = Language.Get("BoomX" + length, "Match3");
        // The text's original color is saved so the sequence can fade back to it after starting
        // fully clear.
        Color colorText = text.color;

		pos.z = 0;

        int ind = Random.Range(0, colors.Length);
        text.colorGradientPreset = colors[ind];
        text.color = Color.clear;
        transform.localPosition = Vector3.zero;		
        transform.localScale = Vector3.one*0.5f;

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(scales[length], 0.1f));
        seq.Join(text.DOColor(colorText, 0.1f));
        seq.AppendInterval(0.5f);
        seq.Append(transform.DOScale(0.9f, 0.2f));
        seq.Join(text.DOColor(Color.clear, 0.2f));

        // Destruction is timed to the full sequence length, so the label goes away as the last
        // tween ends.
        Destroy(gameObject, seq.Duration());
    }
    
    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        Destroy(gameObject);
    }
    
    public override bool IsAnimationPlaying()
    {
        return _animate;
    }
}
