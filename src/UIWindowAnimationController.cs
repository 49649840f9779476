/*
 * Plays windows' open and close animations for UIBaseWindow. Opening activates the window and
 * puts it in OpenAnimation; closing puts it in CloseAnimation. Every frame the running animations
 * get UpdateAnimation, and a window whose animation has stopped playing is finished: an opening
 * one switches to Open and applies its styles, a closing one is hidden (Closed). A window without
 * a windowAnimation finishes at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIWindowAnimationController : MonoBehaviour
{
    /// <summary>
    /// Windows whose open tween runs. A window is in at most one of the two lists: each Play call
    /// removes it from the other list, and the immediate calls remove it from both.
    /// </summary>
    private readonly List<UIBaseWindow> _opening = new List<UIBaseWindow>();
    private readonly List<UIBaseWindow> _closing = new List<UIBaseWindow>();

    public void PlayOpenAnimation(UIBaseWindow window)
    {
        // Reopening a window that is still closing stops the close tween, so Update will not later
        // hide it.
        if (_closing.Remove(window) && window.windowAnimation != null)
        {
            window.windowAnimation.StopAnimation();
        }

        window.gameObject.SetActive(true);

        UIBaseWindowAnimation animation = window.windowAnimation;
        // With no animation the window is finished at once, the same way Update finishes an
        // opening one.
        if (animation == null)
        {
            window.SwitchState(UIBaseWindow.WindowState.Open);
            window.ApplyStyles();
            return;
        }

        // A repeated call while opening, or on a window already Open, does nothing, so the tween
        // is not restarted.
        if (_opening.Contains(window) || window.CurrentState == UIBaseWindow.WindowState.Open)
        {
            return;
        }

        window.SwitchState(UIBaseWindow.WindowState.OpenAnimation);
        animation.PlayOpenAnimation();
        _opening.Add(window);
    }

    public void PlayCloseAnimation(UIBaseWindow window)
    {
        if (_opening.Remove(window) && window.windowAnimation != null)
        {
            window.windowAnimation.StopAnimation();
        }

        UIBaseWindowAnimation animation = window.windowAnimation;
        // With no animation, an inactive window or an already Closed one, there is nothing to
        // play, so it is hidden at once.
        if (animation == null || !window.gameObject.activeInHierarchy
            || window.CurrentState == UIBaseWindow.WindowState.Closed)
        {
            window.HideWindowImmediately();
            return;
        }

        if (_closing.Contains(window))
        {
            return;
        }

        window.SwitchState(UIBaseWindow.WindowState.CloseAnimation);
        animation.PlayCloseAnimation();
        _closing.Add(window);
    }

    public void HideImmediately(UIBaseWindow window)
    {
        // Only drops the window from both lists so Update no longer finishes it; no state is
        // switched here.
        _opening.Remove(window);
        _closing.Remove(window);
        if (window.windowAnimation != null)
        {
            window.windowAnimation.HideImmediately();
        }
    }

    public void ShowImmediately(UIBaseWindow window)
    {
        _opening.Remove(window);
        _closing.Remove(window);
        if (window.windowAnimation != null)
        {
            window.windowAnimation.ShowImmediately();
        }
    }

    private void Update()
    {
        // Runs backwards so RemoveAt(i) does not skip the next entry. The index check covers a
        // list shrunk by calls made inside the loop, such as SwitchState or ApplyStyles closing
        // another window.
        for (int i = _opening.Count - 1; i >= 0; i--)
        {
            if (i >= _opening.Count)
            {
                continue;
            }

            UIBaseWindow window = _opening[i];
            // A destroyed window, or one that lost its animation, is dropped without any state
            // change.
            if (window == null || window.windowAnimation == null)
            {
                _opening.RemoveAt(i);
                continue;
            }

            window.windowAnimation.UpdateAnimation();
            if (!window.windowAnimation.IsAnimationPlaying())
            {
                // Removed before SwitchState, so a handler that closes or reopens the window finds
                // it no longer in _opening.
                _opening.RemoveAt(i);
                window.SwitchState(UIBaseWindow.WindowState.Open);
                window.ApplyStyles();
            }
        }

        for (int i = _closing.Count - 1; i >= 0; i--)
        {
            if (i >= _closing.Count)
            {
                continue;
            }

            UIBaseWindow window = _closing[i];
            if (window == null || window.windowAnimation == null)
            {
                _closing.RemoveAt(i);
                continue;
            }

            window.windowAnimation.UpdateAnimation();
            if (!window.windowAnimation.IsAnimationPlaying())
            {
                _closing.RemoveAt(i);
                window.HideWindowImmediately();
            }
        }
    }
}
