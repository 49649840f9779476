/*
 * Window animation driven by DOTweenAnimation components on goTargets. Awake caches those
 * components for IsAnimationPlaying and StopAnimation. The open and close methods restart the
 * tweens whose id is "open" or "close" on each target, and the immediate methods jump those tweens
 * to their end. Audio plays only with the animated open and close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class UITweenWindowAnimation : UIBaseWindowAnimation {
	private const string OPEN_ANIMATION_NAME = "open";
	private const string CLOSE_ANIMATION_NAME = "close";

	private List<DOTweenAnimation> _tweenAnimations = new List<DOTweenAnimation>();

	[SerializeField]
	public GameObject[] goTargets;
	
	private void Awake()
	{
		// Caching happens once, so tweens added to targets later are not seen by
		// IsAnimationPlaying or StopAnimation.
		ForEachTarget( AddAnimations );
	}

	private void AddAnimations( GameObject go )
	{
		if ( go != null )
		{
			_tweenAnimations.AddRange( go.GetComponents<DOTweenAnimation>() );
		}
		else
		{
			// A null entry is skipped, and it is logged, with this object as context, only in
			// debug mode.
			if ( ResourceManager.GetGeneralSettings().DebugMode )
				Debug.LogWarning( gameObject.name, gameObject  );
		}
	}
	
	public override bool IsAnimationPlaying() 
	{
		for ( var i = 0; i < _tweenAnimations.Count; i++ )
		{
			if ( _tweenAnimations[i].tween != null && _tweenAnimations[i].tween.IsPlaying() )
			{
				return true;
			}
		}
		return false;
	}

	public override void PlayOpenAnimation()
	{
		// The true argument includes each tween's delay in the restart.
		ForEachTarget( x => DOTween.Restart( x, OPEN_ANIMATION_NAME, true ) );
		PlayOpenAudio();
	}

	public override void PlayCloseAnimation()
	{
		ForEachTarget( x => DOTween.Restart( x, CLOSE_ANIMATION_NAME, true ) );
		PlayCloseAudio();
	}
	
	public override void UpdateAnimation ()
	{
	}
	
	public override void HideImmediately ()
	{
		ForEachTarget( x => CompleteAllTweeners( x, CLOSE_ANIMATION_NAME ) );
	}
	
	public override void ShowImmediately ()
	{
		ForEachTarget( x => CompleteAllTweeners( x, OPEN_ANIMATION_NAME ) );
	}

	private void CompleteAllTweeners( GameObject go, string animationName )
	{
		if ( go == null )
			return;
		var tweeners = go.GetComponents<DOTweenAnimation>();
		// Reads the components fresh rather than from the cache, and completes each tween with its
		// callbacks.
		for ( var i = 0; i < tweeners.Length; i++ )
			if ( animationName.Equals( tweeners[i].id ) )
				tweeners[i].tween.Complete( true );
	}

	private void ForEachTarget( Action<GameObject> action )
	{
	    for ( var i = 0; i < goTargets.Length; i++ )
	    {
	        action( goTargets[i] );
	    }
	}
	
	public override void StopAnimation () 
	{
		var potentialStoppingTweenAnimations = _tweenAnimations
			.Where( x => x.tween != null && x.tween.IsPlaying() );

		foreach ( var tweenAnimation in potentialStoppingTweenAnimations )
		{
			tweenAnimation.tween.Complete();
		}
	}
}
