/*
 * Plays a UI sound through the AudioManager singleton and does nothing when no instance exists.
 * When clipType is NONE it plays customClipName, passing 1f; for any other type it plays that
 * type's default sound.
 */
using UnityEngine;

public class AudioEmitter : MonoBehaviour
{
	public AudioClipType clipType;

	public string customClipName;

	public void PlayUISound()
	{
		if (!MonoSingleton<AudioManager>.HasInstance)
		{
			return;
		}
		if (this.clipType == AudioClipType.NONE)
		{
			MonoSingleton<AudioManager>.Instance.PlayUISound(this.customClipName, 1f);
		}
		else
		{
			MonoSingleton<AudioManager>.Instance.PlayDefaultUISound(this.clipType);
		}
	}
}
