/*
 * Transition step that plays a UI sound through AudioManager, chosen either by enum or by a custom
 * clip name.
 */
using UnityEngine;

public class BuildingAudioTransition : BuildingTransitionAnimation
{
    public AudioClipType clipType;
    public string customClipName;

    public override void PlayAnimation()
    {
        // Does nothing when no AudioManager instance exists.
        if(!MonoSingleton<AudioManager>.HasInstance)
        {
            return;
        }

        switch (clipType)
        {
            // Custom plays customClipName; an empty name plays nothing.
            case AudioClipType.Custom:
                MonoSingleton<AudioManager>.Instance.PlayUISound(customClipName);
                break;

            default:
                MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(clipType);
                break;
        }
    }
}
