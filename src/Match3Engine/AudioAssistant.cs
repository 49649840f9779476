/*
 * Sound of the match-3 scene: one-shot effects by clip name and the background music, both read from
 * Resources/Audio/Match3. Sound and music start as the options saved by AudioManager and follow
 * SwitchSound/SwitchMusic afterwards (AudioManager saves them; this class does not).
 * Shot skips a clip that was already started less than SAME_SHOT_INTERVAL seconds ago, so many
 * pieces crushed at once make one sound; ShotForced always plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class AudioAssistant : MonoSingleton<AudioAssistant>
    {
        private const float SAME_SHOT_INTERVAL = 0.05f;

        private AudioSource _musicSource;
        private AudioSource _soundSource;
        private bool _soundOn;
        private bool _musicOn;
        private string _currentMusic;
        private Coroutine _fadeRoutine;
        private readonly Dictionary<string, float> _lastShotTimes = new Dictionary<string, float>();

        public static AudioAssistant main
        {
            get { return Instance; }
        }

        protected override void Init()
        {
            base.Init();

            _musicSource = gameObject.AddComponent<AudioSource>();
            _musicSource.loop = true;
            _soundSource = gameObject.AddComponent<AudioSource>();

            _soundOn = PlayerPrefs.GetInt(global::Constants.PLAYER_PREFS_MUTE_SOUND) == 0;
            _musicOn = PlayerPrefs.GetInt(global::Constants.PLAYER_PREFS_MUTE_MUSIC) == 0;
        }

        public static void Shot(string clipName, float delay = 0f)
        {
            main.PlayShot(clipName, delay, false);
        }

        public static void ShotForced(string clipName, float delay = 0f)
        {
            main.PlayShot(clipName, delay, true);
        }

        public static void SwitchSound(bool value)
        {
            main._soundOn = value;
        }

        public static void SwitchMusic(bool value)
        {
            AudioAssistant assistant = main;
            assistant._musicOn = value;
            if (value)
            {
                if (!string.IsNullOrEmpty(assistant._currentMusic))
                {
                    assistant.PlayMusic(assistant._currentMusic);
                }
            }
            else
            {
                assistant._musicSource.Stop();
            }
        }

        /// <summary>
        /// Lowers the music to volume (0..1) over fadeTime seconds, then brings it back to full over
        /// restoreTime seconds, e.g. under the win or lose jingle.
        /// </summary>
        public static void FadeMusic(float fadeTime, float volume, float restoreTime)
        {
            AudioAssistant assistant = main;
            if (assistant._fadeRoutine != null)
            {
                assistant.StopCoroutine(assistant._fadeRoutine);
            }
            assistant._fadeRoutine = assistant.StartCoroutine(assistant.FadeMusicRoutine(fadeTime, volume, restoreTime));
        }

        /// <summary>
        /// Plays the named track in a loop; the same track already playing goes on undisturbed.
        /// With music off the track is remembered and starts when music is switched on.
        /// </summary>
        public void PlayMusic(string musicName)
        {
            _currentMusic = musicName;
            if (!_musicOn)
            {
                return;
            }

            AudioClip clip = LoadClip(musicName);
            if (clip == null)
            {
                return;
            }
            if (_musicSource.clip == clip && _musicSource.isPlaying)
            {
                return;
            }

            _musicSource.clip = clip;
            _musicSource.volume = 1f;
            _musicSource.Play();
        }

        private void PlayShot(string clipName, float delay, bool forced)
        {
            if (!_soundOn || string.IsNullOrEmpty(clipName))
            {
                return;
            }

            if (delay > 0f)
            {
                StartCoroutine(DelayedShotRoutine(clipName, delay, forced));
                return;
            }

            float lastTime;
            if (!forced && _lastShotTimes.TryGetValue(clipName, out lastTime) && Time.time - lastTime < SAME_SHOT_INTERVAL)
            {
                return;
            }

            AudioClip clip = LoadClip(clipName);
            if (clip == null)
            {
                return;
            }

            _lastShotTimes[clipName] = Time.time;
            _soundSource.PlayOneShot(clip, 1f);
        }

        private IEnumerator DelayedShotRoutine(string clipName, float delay, bool forced)
        {
            yield return new WaitForSeconds(delay);
            PlayShot(clipName, 0f, forced);
        }

        private IEnumerator FadeMusicRoutine(float fadeTime, float volume, float restoreTime)
        {
            yield return ChangeMusicVolume(volume, fadeTime);
            yield return ChangeMusicVolume(1f, restoreTime);
            _fadeRoutine = null;
        }

        private IEnumerator ChangeMusicVolume(float targetVolume, float duration)
        {
            float startVolume = _musicSource.volume;
            float passed = 0f;
            while (passed < duration)
            {
                passed += Time.deltaTime;
                _musicSource.volume = Mathf.Lerp(startVolume, targetVolume, passed / duration);
                yield return null;
            }
            _musicSource.volume = targetVolume;
        }

        private static AudioClip LoadClip(string clipName)
        {
            return ResourceManager.GetResource<AudioClip>(global::Constants.PATH_TO_MATCH3_AUDIO_RESOURCES, clipName);
        }
    }
}
