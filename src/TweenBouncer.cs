/*
 * Moves a transform, or its first child, in an endless chain of local tweens to random points in a
 * square of half-size _maxDelta around the local origin, with z at 0. Each tween's OnComplete
 * starts the next one.
 */
using DG.Tweening;
using UnityEngine;

public class TweenBouncer : MonoBehaviour
{
    [SerializeField]
    private float _minDuration;

    [SerializeField]
    private float _maxDuration;

    [SerializeField]
    private float _maxDelta;

    [SerializeField]
    private float _minSpeed;

    [SerializeField]
    private float _maxSpeed;

    [SerializeField]
    private bool _moveChild;

    [SerializeField]
    private bool _useSpeed;

    private Transform _target;

    private Tween _tween;

	private void Awake()
	{
		// _moveChild needs a child to exist at Awake, since GetChild(0) is taken once here.
		_target = ((!_moveChild) ? base.transform : base.transform.GetChild(0));
	}

	private void Start()
	{
		RestartTweener();
	}

	public void RestartTweener()
	{
		if (_tween != null)
		{
			_tween.Kill();
		}
		Vector3 randomPosition = GetRandomPosition();
		// With _useSpeed, duration is distance over a random speed, so a 3-unit hop at speed 2
		// takes 1.5 s; otherwise a random duration is drawn directly.
		float duration = (!_useSpeed) ? GetRandomDuration() : GetRandomDuration(randomPosition);
		_tween = _target.DOLocalMove(randomPosition, duration).OnComplete(RestartTweener);
	}

	private Vector3 GetRandomPosition()
	{
		return new Vector2(Random.Range(0f - _maxDelta, _maxDelta), Random.Range(0f - _maxDelta, _maxDelta));
	}

	private float GetRandomDuration(Vector2 v2)
	{
		float distance = Vector2.Distance(v2, _target.localPosition);
		float speed = Random.Range(_minSpeed, _maxSpeed);
		return distance / speed;
	}

	private float GetRandomDuration()
	{
		return Random.Range(_minDuration, _maxDuration);
	}
}
