/*
 * Drives the roulette bubbles through three states: hidden, showing images while waiting for
 * purchase, and showing questions while waiting for a spin. SetData hands the window and animation
 * settings to each bubble and resets the state to Hidden. Leaving Hidden animates the new content
 * in directly. Moving between the two visible states first hides the bubbles and shows the new
 * content after _animDuration. BlowUpBubble returns the state to Hidden, and only bubbles whose
 * own GameObject is active take part.
 */
using System;
using UnityEngine;

public class UIRouletteBubbles : MonoBehaviour
{
    private enum RouletteBubbleAnimationState
    {
        Hidden = 0,

        WaitingForPurchase = 1,
        WaitingForSpin = 2,
    }
    
    [SerializeField]
    private UIRouletteBubble[] _bubbles;

    /// <summary>
    /// Length of every bubble animation and the delay before the second step of a state switch.
    /// </summary>
    [SerializeField]
    private float _animDuration;

    [SerializeField]
    private TweenBouncer[] _decorBubbles;
    
    private UIRouletteAnimationSettings _animSettings;
    
    private RouletteBubbleAnimationState _currentAnimState;
    
    public void SetData(UIRouletteWindow window, UIRouletteAnimationSettings animSettings)
    {
        _animSettings = animSettings;
        _currentAnimState = RouletteBubbleAnimationState.Hidden;

        for (int bubbleNum = 0; bubbleNum < _bubbles.Length; ++bubbleNum)
        {
            UIRouletteBubble bubble = _bubbles[bubbleNum];
            bubble.SetData(window, _animSettings);
        }
    }
    
    public void ShowImages()
    {
        SwitchAnimState(RouletteBubbleAnimationState.WaitingForPurchase);
    }

    public void ShowQuestions()
    {
        SwitchAnimState(RouletteBubbleAnimationState.WaitingForSpin);
    }

    /// <summary>
    /// Blows up the chosen bubble and hides the others; the Hidden state lets the next Show call
    /// animate in directly.
    /// </summary>
    public void BlowUpBubble(UIRouletteBubble bubble)
    {
        _currentAnimState = RouletteBubbleAnimationState.Hidden;
        DoForeachActiveBubble( x =>
        {
            if (x == bubble) x.AnimateBlowUp(_animDuration); 
            else x.AnimateHide(_animDuration);
        });
    }

    public void StartDecorBubbles()
    {
        int decorBubblesCount = _decorBubbles.Length;
        for (int i = 0; i < decorBubblesCount; ++i)
            _decorBubbles[i].RestartTweener();
    }

    /// <summary>
    /// Requesting the current state does nothing, so repeated calls don't restart animations.
    /// </summary>
    private void SwitchAnimState(RouletteBubbleAnimationState newAnimState)
    {
        if (_currentAnimState == newAnimState)
            return;
        
        RouletteBubbleAnimationState oldAnimState = _currentAnimState;
        _currentAnimState = newAnimState;

        // Hidden is never handled here; only SetData and BlowUpBubble set it.
        switch (_currentAnimState)
        {
            case RouletteBubbleAnimationState.WaitingForPurchase:
                if (oldAnimState == RouletteBubbleAnimationState.Hidden)
                    AnimateShowImages();
                else
                    SwitchToImages();
                break;
            
            case RouletteBubbleAnimationState.WaitingForSpin:
                if (oldAnimState == RouletteBubbleAnimationState.Hidden)
                    AnimateShowQuestions();
                else
                    SwitchToQuestions();
                break;
        }
    }

    private void AnimateShowImages()
    {
        DoForeachActiveBubble( x => { x.AnimateShowImages(_animDuration); } );
    }
    
    private void AnimateShowQuestions()
    {
        DoForeachActiveBubble( x => { x.AnimateShowQuestions(_animDuration); } );
    }

    /// <summary>
    /// Shows the images only after the hide has had _animDuration to finish.
    /// </summary>
    private void SwitchToImages()
    {
        DoForeachActiveBubble( x => { x.AnimateHide(_animDuration); } );
        
        InvokeHelper.Invoke(AnimateShowImages, _animDuration);
    }
    
    private void SwitchToQuestions()
    {
        DoForeachActiveBubble( x => { x.AnimateHide(_animDuration); } );
        
        InvokeHelper.Invoke(AnimateShowQuestions, _animDuration);
    }

    /// <summary>
    /// activeSelf checks only the bubble's own flag, not whether its parents are active.
    /// </summary>
    private void DoForeachActiveBubble(Action<UIRouletteBubble> action)
    {
        int bubblesCount = _bubbles.Length;
        for (int bubbleNum = 0; bubbleNum < bubblesCount; ++bubbleNum)
        {
            UIRouletteBubble bubble = _bubbles[bubbleNum];
            if (bubble.gameObject.activeSelf)
                action.Invoke(bubble);
        }
    }
}
