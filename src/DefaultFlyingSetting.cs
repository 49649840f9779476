/*
 * Builds DOTween sequences that fly a UI element, such as a reward item, from its start point to a
 * target rect. GetMovement picks a builder by the animation type and falls back to the standard
 * flight. Each builder appends its tweens to the caller's sequence, passed by ref, and returns
 * that same sequence. Every builder hooks OnTweenStart to its first tween, so activation,
 * particles and the coin sound happen when the flight begins rather than when it is built. Every
 * path scales the element toward the end rect's size during its final move.
 */
using Match3Engine;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class DefaultFlyingSetting : BaseFlyingElementSetting {
    
	/// <summary>
	/// Returns seq after the chosen builder has added to it; the builders' own return values are
	/// not used here.
	/// </summary>
	public override Sequence GetMovement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq)
	{
		switch (animParams.flyingAnimType)
		{
			case FlyingElementAnimType.M3UpThenTarget:
				GetUpThenTargetMovement(animParams, rectTr, ref seq);
				break;
			
			case FlyingElementAnimType.M3UpThenTargetX3:
				GetUpThenTargetX3Movement(animParams, rectTr, ref seq);
				break;
			
			case FlyingElementAnimType.M3Arc:
				GetArcMovement(animParams, rectTr, ref seq);
				break;
			
			case FlyingElementAnimType.CenterX:
				GetCenterXMovement(animParams, rectTr, ref seq);
				break;
			
			case FlyingElementAnimType.Spiral:
				GetSpiralMovement(animParams, rectTr, ref seq);
				break;
			
			default:
				GetStandartMovement(animParams, rectTr, ref seq);
				break;
		}
		
		return seq;
	}

	public Sequence GetUpThenTargetMovement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq)
	{
		// Moves the element's canvas onto the Particles sorting layer at order 200 so it draws
		// over the surrounding UI while flying.
		var canvas = rectTr.GetComponentInChildren<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingLayerName = "Particles";
		canvas.sortingOrder = 200;
		var textEl = rectTr.GetComponentInChildren<TextMeshProUGUI>();
		// The start rect's size is the base scale; the z of 1 is dropped because the variable is a
		// Vector2.
		Vector2 prevSize = new Vector3(animParams.startWorldRect.size.x, animParams.startWorldRect.size.y, 1f);
		
		var showAnim = rectTr.DOMoveY(rectTr.position.y + 2f, 1f);
		
		// The scale back down to prevSize is started from OnComplete, so it runs outside the
		// sequence and its time is not counted in the sequence's length.
		var upAnim = rectTr.DOScale(prevSize * 2f, 0.5f)
		.OnComplete(() => {
			rectTr.DOScale(prevSize, 0.5f);
		});
	
		var moveTpointAnim =  rectTr.DOMove(animParams.endPoint, 1f).OnComplete(() => {
			MonoSingleton<HUDController>.Instance.PlayTPointsPartEffect();
		});
		
		var downAnim = rectTr.DOScale(new Vector3(animParams.endWorldRect.size.x, animParams.endWorldRect.size.y, 1f), 1f);
		
		var flyAnim = textEl.DOFade(0, 0.5f);
			
		// Order: a 1s rise with the 0.5s grow joined, then a 1s flight to endPoint joined with
		// shrinking to the end size, then a 0.5s text fade, about 2.5s in all.
		showAnim.OnStart(() => OnTweenStart(animParams, rectTr));
		seq.Append(showAnim);
		seq.Join(upAnim);
		seq.Append(moveTpointAnim);
		seq.Join(downAnim);
		seq.Append(flyAnim);
		return seq;
	}
	
	public Sequence GetUpThenTargetX3Movement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq)
	{
		var canvas = rectTr.GetComponentInChildren<Canvas>();
		canvas.overrideSorting = true;
		canvas.sortingLayerName = "Particles";
		canvas.sortingOrder = 200;

		const float moveTime = 0.5f;
		const float scaleBy = 2f;
		Vector2 prevSize = new Vector3(animParams.startWorldRect.size.x, animParams.startWorldRect.size.y, 1f);
		// The x3 score element on the HUD energy bar is the first stop of this path.
		var x3El = MonoSingleton<HUDController>.Instance.GetEnergyBar().x3Score;
		var controller = UIMainController.Instance.GetWindow<UIMatch3Window>("Match3Window");
		var x3ElemPos = x3El.GetComponent<RectTransform>().position;
		
		var textEl = rectTr.GetComponentInChildren<TextMeshProUGUI>();
		var x3TextEl = x3El.GetComponentInChildren<TextMeshProUGUI>();

		var showAnim1 = rectTr
		.DOMove(x3ElemPos, moveTime)
		.OnComplete(() => {
						// On reaching the x3 element, the flying text takes on that element's
						// colour and gradient.
						textEl.enableVertexGradient = x3TextEl.enableVertexGradient;
						textEl.color = x3TextEl.color;
						textEl.colorGradient = x3TextEl.colorGradient;
					});
			
		var showAnim2 = rectTr.DOScale(prevSize * scaleBy, moveTime / 2f).OnComplete(()=> {
				rectTr.DOScale(prevSize, moveTime / 2f);
		});
	
		// Rises to 2 units above the x3 element's y, not above the element's own start.
		var showAnim = rectTr.DOMoveY(x3ElemPos.y + 2f, 1f);

		var scaleAnim = rectTr.DOScale(prevSize * scaleBy, 0.5f).OnComplete(() => {
			rectTr.DOScale(prevSize, 0.5f);
		});


		var moveTpointAnim =  rectTr.DOMove(animParams.endPoint, 1f).OnComplete(() => {
			MonoSingleton<HUDController>.Instance.PlayTPointsPartEffect();
		});
		
		var downAnim = rectTr.DOScale(new Vector3(animParams.endWorldRect.size.x, animParams.endWorldRect.size.y, 1f), 1f);
		
		var fadeAnim = textEl.DOFade(0, 0.5f);
		showAnim1.OnStart(() => OnTweenStart(animParams, rectTr));
		// Stages: 0.5s to the x3 element with a pulse, a 1s rise with a pulse, a 1s flight to
		// endPoint while shrinking, then a 0.5s fade.
		seq.Append(showAnim1);
		seq.Join(showAnim2);
		seq.Append(showAnim);
		seq.Join(scaleAnim);
		seq.Append(moveTpointAnim);
		seq.Join(downAnim);
		seq.Append(fadeAnim);
		return seq;
	}

	public Sequence GetStandartMovement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq)
	{
		// The duration is random between 80% and 100% of maxMoveDuration; with 1s it falls between
		// 0.8s and 1s.
		var time = Random.Range(animParams.maxMoveDuration * 0.8f, animParams.maxMoveDuration);
		Vector3 up;
		// The element's side and height relative to endPoint pick one of four angles for an
		// initial outward offset, which is then doubled.
		if (rectTr.position.x > animParams.endPoint.x)
		{
			up = Match3Engine.Utils.Rotate2DVec(Vector3.right, rectTr.position.y > animParams.endPoint.y ? 315 : 45);
		}
		else
		{
			up = Match3Engine.Utils.Rotate2DVec(Vector3.right, rectTr.position.y > animParams.endPoint.y ? 225 : 135);
		}
		
		up *= 2f;

		// With time 1s: a 0.25s linear push outward while growing to 1.5 times the start size,
		// then a 0.75s linear flight to endPoint whose first 0.25s also shrinks the element to the
		// end size.
		var showAnim = rectTr.DOMove(rectTr.position + up, time / 4f).SetEase(Ease.Linear);
		var flyAnim = rectTr.DOScale(new Vector3(animParams.startWorldRect.size.x, animParams.startWorldRect.size.y, 1f) * 1.5f, time / 4f);
		var moveTpointAnim = rectTr.DOMove(animParams.endPoint, time - time / 4f).SetEase(Ease.Linear);
		var downAnim = rectTr.DOScale(new Vector3(animParams.endWorldRect.size.x, animParams.endWorldRect.size.y, 1f), time / 4f);

		showAnim.OnStart(() => OnTweenStart(animParams, rectTr));
		seq.Append(showAnim);
		seq.Join(flyAnim);
		seq.Append(moveTpointAnim);
		seq.Join(downAnim);
		return seq;
	}

	public Sequence GetArcMovement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq)
	{
		var time = Random.Range(animParams.maxMoveDuration * 0.8f, animParams.maxMoveDuration);

		// The control point sits 2 units right of the start and halfway in y; start (0,0,0) and
		// end (4,6) give middle (2,3,0).
		var middle = new Vector3(animParams.startPoint.x + 2, animParams.startPoint.y + (animParams.endPoint.y - animParams.startPoint.y) / 2f, animParams.startPoint.z);
		var path = new Vector3[] { animParams.startPoint, middle, animParams.endPoint };

		// The element follows a CatmullRom curve through the three points at path resolution 10,
		// and scaling to the end size runs for the whole flight.
		var moveTpointAnim = rectTr.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D, 10)
			.OnStart(() => OnTweenStart(animParams, rectTr));
		var downAnim = rectTr.DOScale(new Vector3(animParams.endWorldRect.size.x, animParams.endWorldRect.size.y, 1f), time);

		seq.Append(moveTpointAnim);
		seq.Join(downAnim);
		return seq;
	}

	public Sequence GetCenterXMovement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq)
	{
		var uiCamera = UIMainController.Instance.GetUICamera();
		var time = Random.Range(animParams.maxMoveDuration * 0.8f, animParams.maxMoveDuration);

		// Takes the world x of the screen's horizontal centre through the UI camera, so the curve
		// bends toward the middle of the screen; y is set halfway between start and end, and z
		// becomes 0.
		Vector3 middle = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, 0));
		middle = new Vector3(middle.x, animParams.startPoint.y + (animParams.endPoint.y - animParams.startPoint.y) / 2f);
		var path = new Vector3[] { animParams.startPoint, middle, animParams.endPoint };

		var moveTpointAnim = rectTr.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D, 10)
			.OnStart(() => OnTweenStart(animParams, rectTr));

		var downAnim = rectTr.DOScale(new Vector3(animParams.endWorldRect.size.x, animParams.endWorldRect.size.y, 1f), time);

		seq.Append(moveTpointAnim);
		seq.Join(downAnim);
		return seq;
	}

	public Sequence GetSpiralMovement(UIFlyingAnimParams animParams, RectTransform rectTr, ref Sequence seq)
	{
		var time = Random.Range(animParams.maxMoveDuration * 0.8f, animParams.maxMoveDuration);

		// Waypoints 2 units above, right of and below the start make a loop before the element
		// heads to endPoint.
		var firstPoint = new Vector3(animParams.startPoint.x, animParams.startPoint.y + 2);
		var secondPoint = new Vector3(animParams.startPoint.x + 2, animParams.startPoint.y);
		var thirdPoint = new Vector3(animParams.startPoint.x, animParams.startPoint.y - 2);
		var path = new Vector3[] { animParams.startPoint, firstPoint, secondPoint, thirdPoint, animParams.endPoint };

		var moveTpointAnim = rectTr.DOPath(path, time, PathType.CatmullRom, PathMode.Full3D, 10)
			.OnStart(() => OnTweenStart(animParams, rectTr));

		var downAnim = rectTr.DOScale(new Vector3(animParams.endWorldRect.size.x, animParams.endWorldRect.size.y, 1f), time);

		seq.Append(moveTpointAnim);
		seq.Join(downAnim);
		return seq;
	}

	private void OnTweenStart(UIFlyingAnimParams animParams, RectTransform rectTr)
	{
		// Particles play only if the element carries a UIRewardItem. The object is activated here,
		// so it appears when its first tween starts, and coin rewards also play the coin sound.
		var rewardItem = rectTr.GetComponent<UIRewardItem>();
		if (rewardItem)
		{
			rewardItem.PlayParticleEffect();
		}
		rectTr.gameObject.SetActive(true);
		if (animParams.rewardType == RewardType.Coins)
		{
			MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(AudioClipType.Coin);
		}
	}
}
