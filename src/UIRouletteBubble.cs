/*
 * Animates one roulette bubble: SetData links it to its window and finds its BubbleSettings by
 * GameObject name. Show, hide and blow-up tweens then move it between the spawn position, its path
 * and the blow-up point. SetData must come before any animation, since they all read its settings.
 */
using DG.Tweening;
using System.Linq;
using UnityEngine;

public class UIRouletteBubble : MonoBehaviour
{
    [SerializeField]
    private GameObject _goImage;

    [SerializeField]
    private GameObject _goQuestion;

    [SerializeField]
    private float _animDuration;

    [SerializeField]
    private float _animDelay;

    [SerializeField]
    private ParticleSystem _particleSystem;

    private UIRouletteWindow _window;

    private UIRouletteAnimationSettings _animSettings;

    private BubbleSettings _bs;

	public void SetData(UIRouletteWindow window, UIRouletteAnimationSettings animSettings)
	{
		_window = window;
		_animSettings = animSettings;
		// A bubble whose name matches no imageName is deactivated and left unreset.
		_bs = _animSettings.GetBubbleSettings().FirstOrDefault((BubbleSettings x) => base.name.Equals(x.imageName));
		base.gameObject.SetActive(_bs != null);
		if (_bs != null)
		{
			Reset();
		}
	}

	public void AnimateShowImages(float duration)
	{
		_goImage.SetActive(true);
		_goQuestion.SetActive(false);
		AnimateShow(duration);
	}

	public void AnimateShowQuestions(float duration)
	{
		_goImage.SetActive(false);
		_goQuestion.SetActive(true);
		AnimateShow(duration);
	}

	public void AnimateBlowUp(float duration)
	{
		base.transform.DOScale(new Vector3(_animSettings.blowUpScale, _animSettings.blowUpScale, 1f), duration);
		// When the blow-up move ends, the particle object is toggled to restart its effect, the
		// bubble snaps back to spawn at zero scale, and the window is told to show the reward.
		base.transform.DOLocalMove(_animSettings.blowUpPosition, duration).OnComplete(delegate
		{
            _particleSystem.gameObject.SetActive(false);
			_particleSystem.gameObject.SetActive(true);
			_particleSystem.Play(true);

            Reset();
            _window.ShowReward();
            
		});
	}

	public void AnimateHide(float duration)
	{
		base.transform.DOScale(new Vector3(0f, 0f, 1f), duration);
		// Hiding runs the path backwards and ends at spawnPosition: path [A,B,C] becomes
		// C,B,A,spawn.
		base.transform.DOLocalPath(_bs.GetPath(_animSettings.spawnPosition, true), duration, PathType.CatmullRom);
	}

	public void OnButtonClick()
	{
		_window.OnBubbleClick(this);
	}

	private void Reset()
	{
		base.transform.localPosition = _animSettings.spawnPosition;
		base.transform.localScale = new Vector3(0f, 0f, 1f);
	}

    private void AnimateShow(float duration)
    {
        base.transform.DOScale(Vector3.one, duration).SetDelay(_animDelay);
        // Show tweens grow from zero scale and follow the forward path, both after _animDelay.
        base.transform.DOLocalPath(_bs.GetPath(), duration, PathType.CatmullRom).SetDelay(_animDelay);
    }
}
