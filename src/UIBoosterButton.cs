/*
 * Shows a booster button's state. It displays a count badge or a plus icon, and a pulsing
 * highlight while the booster is active. The highlight runs as one looping DOTween sequence. Each
 * new activation kills and rebuilds it, and deactivation kills it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterButton : MonoBehaviour
{
	public Image highlight;
	public GameObject plusIcon;
	public GameObject counterIcon;
	public Button buttonRef;
	
	private TMP_Text counterText;
	private Sequence _highlightSq;
	
	/// <summary>
	/// Caches the text and button; SetState fetches them again if it runs before Awake.
	/// </summary>
	private void Awake()
	{
		this.counterText = counterIcon.GetComponentInChildren<TMP_Text>();
		this.buttonRef = this.GetComponent<Button>();
	}
	
	public void SetState(int count, bool active)
	{
		if (this.buttonRef == null)
		{
			this.buttonRef = this.GetComponent<Button>();
		}
		
		// A positive count shows the number badge. Zero or a negative count shows the plus icon
		// instead.
		if (count > 0)
		{
			if (this.counterText == null)
			{
				this.counterText = counterIcon.GetComponentInChildren<TMP_Text>();
			}

			if (this.counterText)
			{
				this.counterText.text = count.ToString();
			}
			
			this.counterIcon.SetActive(true);
			
			this.plusIcon.SetActive(false);
		}
		else
		{
			if (this.counterIcon != null)
			{
				this.counterIcon.SetActive(false);
			}
			
			if (this.plusIcon != null)
			{
				this.plusIcon.SetActive(true);
			}
		}
		
		if (active)
		{
			if (this.highlight != null)
			{
				this.highlight.gameObject.SetActive(true);
				this.highlight.color = Color.white;
				
				// Any running pulse is killed first so repeated SetState calls do not stack
				// sequences on one image.
				if (this._highlightSq != null)
				{
					this._highlightSq.Kill();
				}
				
				this._highlightSq = DOTween.Sequence();
				this._highlightSq.Append(this.highlight.DOColor(new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.8f).SetEase(Ease.Linear));
				this._highlightSq.Append(this.highlight.DOColor(Color.white, 0.8f).SetEase(Ease.Linear));
				// The 0.1s lead-in is part of each loop, so one cycle is 0.1 + 0.8 + 0.8 = 1.7s.
				// SetLoops(-1) repeats it until it is killed.
				this._highlightSq.PrependInterval(0.1f);
				this._highlightSq.SetLoops(-1);
			}
		}
		else
		{
			if (this._highlightSq!=null)
			{
				this._highlightSq.Kill();
			}
			
			if (this.highlight != null)
			{
				this.highlight.gameObject.SetActive(false);
			}
		}
	}
}
