/*
 * Slides and scales a UI portrait between configured anchored positions with DOTween, and hosts an
 * instantiated character prefab under a root transform. Each action builds a move tween, sometimes
 * with a parallel scale tween, and keeps the move tween so callers can poll whether it is still
 * playing. Swapping the image destroys the previous instance before creating the new one.
 */
using DG.Tweening;
using UnityEngine;

///<summary> This class handles all the DialogueGameObject that are move and are dynamic</summary>
public class TweenDialogueGameObject:BaseDialogueGameObject {
	public RectTransform imagePrefabRoot;
	public Vector2 hiddenPosition;
	public Vector2 defaultPosition; 
	public Vector2 activeDialoguePosition; 
	public Vector2 passiveDialoguePosition; 
	public float showHideDuration;
	public float activePassiveDuration;
	public float passiveScale;
	private RectTransform _rectTransform;
	private Tween _lastTween;
	private GameObject _goCharacterImage;

	public override void DoAction(DialogueObjectActionType actionType, string actionValue) {
		// Unmapped actions return null, which makes IsActionPlaying report false.
		_lastTween=GetTweenAction(actionType);
	}

	public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType,GameObject prefab) {

		if (_goCharacterImage!=null) {
			// The old instance is destroyed even when prefab is null, so passing null just clears
			// the portrait.
			Destroy(_goCharacterImage);
		}

		if (prefab==null) {
			return;
		}

		_goCharacterImage=Instantiate(prefab);

		if (_goCharacterImage!=null) {
			// Passing false keeps the prefab's local layout relative to the root instead of its
			// world position.
			_goCharacterImage.transform.SetParent(imagePrefabRoot,false);
			SetCharacterImageDirty();
		}
			
	}

	public override bool IsActionPlaying() {
		return _lastTween!=null && _lastTween.IsPlaying();
	}

	/// <summary>
	/// This method maps an ActionType to the DoTween Animation.
	/// </summary>
	/// <param name="actionType"> It is the ActionType we gave </param>
	/// <returns> returns a DotTween Tweener Type</returns>
	private Tweener GetTweenAction(DialogueObjectActionType actionType) {
		// This object must be a RectTransform; otherwise the cast yields null and the tweens
		// throw.
		_rectTransform=transform as RectTransform;

		switch (actionType) {
			case DialogueObjectActionType.Show:
					// Show resets scale and snaps to the hidden point first, so it always slides
					// in from hidden at full size, even after MakePassive shrank it to
					// passiveScale.
					_rectTransform.localScale=Vector3.one;
					_rectTransform.anchoredPosition=hiddenPosition;
					return MoveToPosition(defaultPosition,showHideDuration);
			case DialogueObjectActionType.Hide:
					return MoveToPosition(hiddenPosition,showHideDuration);
			case DialogueObjectActionType.MakeActive:
					// The scale tween runs alongside the move with the same duration but is not
					// stored, so only the move decides IsActionPlaying.
					Scale(1,activePassiveDuration);
					return MoveToPosition(activeDialoguePosition,activePassiveDuration);
			case DialogueObjectActionType.MakePassive:
					Scale(passiveScale,activePassiveDuration);
					return MoveToPosition(passiveDialoguePosition,activePassiveDuration);
		}
		return null;
	}

	/// <summary>
	/// This method changes the anchored position of an Sprite
	/// </summary>
	/// <param name="targetPosition"> is the target position </param>
	/// <param name="tweenDuration"> is the Duration of Animation </param>
	/// <returns> It returns the 'Tween' for the action</returns>
	private Tweener MoveToPosition(Vector2 targetPosition, float tweenDuration) {
		// The getter and setter lambdas read and write anchoredPosition on every tween update.
		return DOTween.To(()=>_rectTransform.anchoredPosition,x=>_rectTransform.anchoredPosition=x,targetPosition,tweenDuration);
	}

	/// <summary>
	/// This method changes the size of a sprite
	/// </summary>
	/// <param name="scaleValue"> Scale for X and Y </param>
	/// <param name="tweenDuration"> is the Duration of Animation </param>
	private void Scale(float scaleValue,float tweenDuration) {
		_rectTransform.DOScale(new Vector3(scaleValue,scaleValue,1),tweenDuration);
	}

	/// <summary>
	/// This method is Working when we want to change the Prefab of sprite, and it causes some problem for masking so we active and disactive the prefabRoot for activating the masking problem on new Prefab
	/// </summary>
	private void SetCharacterImageDirty()	{
		imagePrefabRoot.gameObject.SetActive(false);
		imagePrefabRoot.gameObject.SetActive(true);
	}
}
