/*
 * Central audio singleton that owns the music source, the UI one-shot source and the ambient
 * players, and keeps the music and sound toggles in PlayerPrefs. Start restores both toggles from
 * the stored mute flags and then applies them to the sources. The switch methods change a flag,
 * save it and apply it again, unless they are called with fromMatch3. UI sounds are requested
 * either by enum through PlayDefaultUISound, which maps each value to a clip name, volume scale
 * and optional delay, or by name, which loads the clip from the Audio/UI resource folder. Entering
 * Match3Scene stops the music, and entering GardenScene restores it from the toggle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoSingleton<AudioManager> 
{
    #region LocalData
    public AudioSource gameMusic;
    public AudioSource uiAudioSource;

    public AmbientSoundPlayerController ambientPlayers;

    public AudioClip coinAudio;

    /// <summary>
    /// Both flags start false, and the switch methods act only when the value changes.
    /// </summary>
    private bool _musicOn;
    private bool _soundOn;
    #endregion
    #region UnityMethods
    private void Start()
    {
        // Applies the debug mute only in debug mode. Mute sets AudioSource.mute, which is separate
        // from the enabled flags that the toggles control.
        if(ResourceManager.GetGeneralSettings().DebugMode)
        {
            Mute(ResourceManager.GetGeneralSettings().disableAudio);
        }
        
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

        // A stored 0 means unmuted, and a missing key reads as 0, so music is on by default. When
        // the stored flag is 1, SwitchMusic(false) does nothing because _musicOn is already false,
        // so the Update calls that follow each switch are what apply the state in every case.
        SwitchMusic(PlayerPrefs.GetInt("PlayerPrefs.MuteMusic") == 0);
        UpdateMusicPlayers();
        SwitchSound(PlayerPrefs.GetInt("PlayerPrefs.MuteSound") == 0);
        UpdateUISource();
        UpdateSoundSources();
    }
    #endregion

    #region Methods
    public void PlayDefaultUISound(AudioClipType clipType)
    {
        // Enum values without a case leave clipName empty, and PlayUISound then plays nothing.
        string clipName = string.Empty;
        var scale = 1.0f;

        var delay = 0.0f;

        switch (clipType)
        {
            case AudioClipType.DefaultButton:
                clipName = "ui_button";
                break;
            case AudioClipType.DefaultClick:
                clipName = "ui_click";
                break;
            case AudioClipType.DefaultCloseButton:
                clipName = "ui_window_close";
                break;
            case AudioClipType.DefaultWindowClose:
                clipName = "ui_window_out";
                // The window open and close clips play at double volume scale.
                scale = 2.0f;
                break;
            case AudioClipType.DefaultWindowOpen:
                clipName = "ui_window_in";
                scale = 2.0f;
                break;
            case AudioClipType.AppearObject:
                clipName = "appear_objects";
                break;
            case AudioClipType.AppearRoads:
                clipName = "appear_roads";
                break;
            case AudioClipType.ApprearPlants:
                clipName = "appear_plants";
                break;

            // The loading variants reuse the window clips but add a delay. For example,
            // LoadingWindowClose plays ui_window_out at scale 2 after 1.3 seconds.
            case AudioClipType.LoadingWindowClose:
                clipName = "ui_window_out";
                scale = 2.0f;
                delay = 1.3f;
                break;
            case AudioClipType.LoadingWindowOpen:
                clipName = "ui_window_in";
                scale = 2.0f;
                delay = 0.3f;
                break;

            case AudioClipType.GirlHmm:
                clipName = "girl_hmm";
                break;
            case AudioClipType.GirlJoy:
                clipName = "girl_joy";
                break;
            case AudioClipType.GirlSad:
                clipName = "girl_sad";
                break;
            // Coin plays the serialized coinAudio clip directly and returns before the delay
            // handling, so clipName is not used here.
            case AudioClipType.Coin:
                clipName = "coin";
                PlayUISound(coinAudio, 1);
                return;
        }

        // Only a positive delay goes through the coroutine.
        if (delay > 0)
        {
            PlayUISoundWithDelay(clipName, delay, scale);
            return;
        }

        PlayUISound(clipName, scale);
    }

    public void PlayUISound(string clipName, float volumeScale = 1f)
    {
        if(!string.IsNullOrEmpty(clipName))
        {
            // The clip is looked up through ResourceManager on every call.
            var clip = ResourceManager.GetResource<AudioClip>("Audio/UI", clipName);
            PlayUISound(clip, volumeScale);
        }
    }

    public void PlayUISoundWithDelay(string clipName, float delay, float volumeScale = 1)
    {
        if (!string.IsNullOrEmpty(clipName))
        {
            var clip = ResourceManager.GetResource<AudioClip>("Audio/UI", clipName);

            // The clip is resolved now and played later. The coroutine runs on this component, so
            // it ends if the manager's GameObject is deactivated or destroyed.
            StartCoroutine(PlayUISoundWithDelayRoutine(clip, delay, volumeScale));
        }
    }

    private System.Collections.IEnumerator PlayUISoundWithDelayRoutine(AudioClip clip, float delay, float volumeScale)
    {
        yield return new WaitForSeconds(delay);
        // The enabled check happens at play time, so turning sound off during the delay suppresses
        // the sound.
        PlayUISound(clip, volumeScale);
    }

    public void PlayUISound(AudioClip clip, float volumeScale = 1f)
    {
        // uiAudioSource.enabled mirrors _soundOn through UpdateUISource, so this check acts as the
        // sound toggle.
        if (uiAudioSource.enabled)
        {
            uiAudioSource.PlayOneShot(clip, volumeScale);
        }
    }

    /// <summary>
    /// With fromMatch3 set, the flag is saved but the music source is left alone. The GardenScene
    /// change later applies it through UpdateMusicPlayers.
    /// </summary>
    public void SwitchMusic(bool value, bool fromMatch3 = false)
    {
        if(_musicOn != value)
        {
            _musicOn = value;
            // Stored as a mute flag, the inverse of the bool: 0 when on, 1 when off.
            PlayerPrefs.SetInt("PlayerPrefs.MuteMusic", _musicOn ? 0 : 1);
            PlayerPrefs.Save();

            if (!fromMatch3)
            {
                UpdateMusicPlayers();
            }
        }
    }

    public void SwitchSound(bool value, bool fromMatch3 = false)
    {
        if (_soundOn != value)
        {
            _soundOn = value;
            PlayerPrefs.SetInt("PlayerPrefs.MuteSound", _soundOn ? 0 : 1);
            PlayerPrefs.Save();
            // The UI source is updated even when fromMatch3 is set; only the ambient players are
            // deferred.
            UpdateUISource();

            if (!fromMatch3)
            {
                UpdateSoundSources();
            }
        }
    }

    public bool IsMusicOn()
    {
        return _musicOn;
    }

    public bool IsSoundOn()
    {
        return _soundOn;
    }

    /// <summary>
    /// Mute works independently of the toggles and is not saved.
    /// </summary>
    public void Mute(bool value)
    {
        gameMusic.mute = value;
        uiAudioSource.mute = value;
        ambientPlayers.Mute(value);
    }

    private void PlayMusic()
    {
        if (gameMusic.enabled)
        {
            // Avoids restarting a track that is already playing.
            if (gameMusic.isPlaying == false)
            {
                gameMusic.Play();
            }
        }
    }

    private void StopMusic()
    {
        gameMusic.Stop();
    }

    private void UpdateMusicPlayers()
    {
        // Disabling the source also makes PlayMusic skip it.
        gameMusic.enabled = _musicOn;
        if (_musicOn)
            PlayMusic();
        else
            StopMusic();
    }

    private void UpdateUISource()
    {
        uiAudioSource.enabled = _soundOn;
    }

    private void UpdateSoundSources()
    {
        if (_soundOn)
        {
            ambientPlayers.PlayAmbient();
        }
        else
        {
            ambientPlayers.StopAmbient();
        }
    }
    #endregion

    /// <summary>
    /// arg1 is the newly active scene. The garden branch applies the toggle again rather than just
    /// playing, so a change saved from Match3 takes effect here.
    /// </summary>
    private void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        if ("Match3Scene".Equals(arg1.name))
        {
            StopMusic();
        }
        if ("GardenScene".Equals(arg1.name))
        {
            UpdateMusicPlayers();
        }
    }
}
