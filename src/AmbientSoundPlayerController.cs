/*
 * Plays randomly chosen ambient clips only while the scene named "GardenScene" is active,
 * alternating between two audio players. Scene-change events from SceneLoader record the new scene
 * name and either start or stop playback. While enabled, Update polls every frame; once the
 * current clip's length has elapsed it swaps the primary and waiting players, starts a random clip
 * on the new primary and transitions to that player's mixer snapshot. Awake must run InitPlayers
 * before any stop or swap, because those read the primary and waiting fields.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class AmbientSoundPlayerController : MonoBehaviour
{
	[Serializable]
	public class AmbientSoundPlayer
	{
		public AudioSource source;

		public AudioMixerSnapshot snaphot;
	}

	private enum AmbientType
	{
		None,
		Music,
		AmbientSound
	}

	public AmbientSoundPlayerController.AmbientSoundPlayer player1;

	public AmbientSoundPlayerController.AmbientSoundPlayer player2;

	[SerializeField]
	public string[] _ambientSoundNames;

	public AudioClip[] ambientSounds;

	public float transitionDuration;

	private string _activeSceneName;

	/// <summary>
	/// Time.time at which the current clip ends. StopAmbient resets it to 0, so the next allowed
	/// switch happens on the first check.
	/// </summary>
	private float _nextSwapTime;

	/// <summary>
	/// Points at either player1 or player2. SwapPlayers exchanges it with _waitingPlayer, so the
	/// two players alternate on each clip.
	/// </summary>
	private AmbientSoundPlayerController.AmbientSoundPlayer _primaryPlayer;

	private AmbientSoundPlayerController.AmbientSoundPlayer _waitingPlayer;

	private AudioClip[] _ambientSoundsTest;

	private void Awake()
	{
		this.InitPlayers();
		MonoSingleton<SceneLoader>.Instance.OnSceneChanged += this.SceneManager_activeSceneChanged;
	}

	private void Update()
	{
		this.TrySwitchAmbient();
	}

	public void PlayAmbient()
	{
		// When sound is off this returns early and leaves the enabled state unchanged.
		if (!MonoSingleton<AudioManager>.Instance.IsSoundOn())
		{
			return;
		}
		this.TrySwitchAmbient();
		// Enabling the component lets Update keep polling for the end of each clip.
		base.enabled = true;
	}

	public void StopAmbient()
	{
		this._primaryPlayer.source.Stop();
		this._waitingPlayer.source.Stop();
		this._nextSwapTime = 0f;
		// Disabling the component stops the per-frame polling in Update.
		base.enabled = false;
	}

	public void Mute(bool value)
	{
		this.player1.source.mute = value;
		this.player2.source.mute = value;
	}

	private void InitPlayers()
	{
		this._primaryPlayer = this.player1;
		this._waitingPlayer = this.player2;
	}

	private void SwapPlayers()
	{
		AmbientSoundPlayerController.AmbientSoundPlayer primaryPlayer = this._primaryPlayer;
		this._primaryPlayer = this._waitingPlayer;
		this._waitingPlayer = primaryPlayer;
	}

	private bool TrySwitchAmbient()
	{
		if (!this.ShouldSwitchClip())
		{
			return false;
		}
		this.SwapPlayers();
		// Clips are loaded from the "audioresources" bundle only on the first successful switch.
		// The cached array is reused afterwards, even if _ambientSoundNames changes.
		if (this._ambientSoundsTest == null)
		{
			this._ambientSoundsTest = new AudioClip[this._ambientSoundNames.Length];
			for (int i = 0; i < this._ambientSoundNames.Length; i++)
			{
				this._ambientSoundsTest[i] = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<AudioClip>("audioresources", this._ambientSoundNames[i], true);
			}
		}
		// The integer Random.Range excludes its upper bound, so with 3 names the index is 0, 1 or
		// 2.
		this._primaryPlayer.source.clip = this._ambientSoundsTest[UnityEngine.Random.Range(0, this._ambientSoundsTest.Length)];
		// For example, at Time.time 10 with a 30-second clip, the next switch is due at 40.
		this._nextSwapTime = Time.time + this._primaryPlayer.source.clip.length;
		this._primaryPlayer.source.Play();
		this._primaryPlayer.snaphot.TransitionTo(this.transitionDuration);
		return true;
	}

	private bool ShouldSwitchClip()
	{
		// Both conditions must hold: the scene must be the garden and the current clip must be
		// over.
		return "GardenScene".Equals(this._activeSceneName) && Time.time >= this._nextSwapTime;
	}

	private AmbientSoundPlayerController.AmbientType GetNewAmbientType()
	{
		return (!"GardenScene".Equals(this._activeSceneName)) ? AmbientSoundPlayerController.AmbientType.None : AmbientSoundPlayerController.AmbientType.AmbientSound;
	}

	private void SceneManager_activeSceneChanged(string arg0, string arg1)
	{
		// The second argument is the one stored as the active scene name.
		this._activeSceneName = arg1;
		if ("GardenScene".Equals(this._activeSceneName))
		{
			this.PlayAmbient();
		}
		else
		{
			this.StopAmbient();
		}
	}
}
