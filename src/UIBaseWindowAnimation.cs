/*
 * Base for a window's open/close animation. UIWindowAnimationController starts the open or close
 * animation, calls UpdateAnimation every frame while it runs and finishes the window's state
 * change once IsAnimationPlaying turns false. Opening and closing also play the UI sound set
 * here (NONE plays nothing).
 */
using UnityEngine;

public abstract class UIBaseWindowAnimation : MonoBehaviour
{
    public AudioClipType openAudio = AudioClipType.DefaultWindowOpen;
    public AudioClipType closeAudio = AudioClipType.DefaultWindowClose;

    public abstract bool IsAnimationPlaying();

    public abstract void PlayOpenAnimation();

    public abstract void PlayCloseAnimation();

    public abstract void UpdateAnimation();

    public abstract void HideImmediately();

    public abstract void ShowImmediately();

    public abstract void StopAnimation();

    protected void PlayOpenAudio()
    {
        PlayAudio(openAudio);
    }

    protected void PlayCloseAudio()
    {
        PlayAudio(closeAudio);
    }

    private static void PlayAudio(AudioClipType clipType)
    {
        if (clipType != AudioClipType.NONE && AudioManager.HasInstance)
        {
            AudioManager.Instance.PlayDefaultUISound(clipType);
        }
    }
}
