/*
 * In-level settings panel. Its toggles show and save the sound and music state, and its close
 * button pauses the match and opens the quit popup.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;

public class UIMatch3SettingsPanel : MonoBehaviour
{
	public Toggle MuteSoundButton;
	public Toggle MuteMusicButton;
	
	private bool isPaused;
	private UIQuitMatch3Window window;

	/// <summary>
	/// Syncs the toggles from AudioManager each time the panel is shown.
	/// </summary>
	private void OnEnable()
	{
		MuteSoundButton.isOn = MonoSingleton<AudioManager>.Instance.IsSoundOn();
		MuteMusicButton.isOn = MonoSingleton<AudioManager>.Instance.IsMusicOn();
	}

	public void OnButtonCloseMatch3Click()
	{
		// isPaused keeps a second pause from starting while one is running. Once the popup exists,
		// a new pause starts only if the popup is not already fully open.
		if(window == null)
		{
			if(!isPaused)
			{
				isPaused = true;
				StartCoroutine(Pause());
			}
		}
		else if(!isPaused && !window.IsWindowCompletelyOpen())
		{
			isPaused = true;
			StartCoroutine(Pause());
		}
	}

	IEnumerator Pause()
	{
		ControlAssistant.LockInput();
		// Waits until the session can finish, then stops if the level completed meanwhile. Before
		// the first move, the player goes straight to the garden without the popup.
		yield return StartCoroutine(Utils.WaitFor(SessionAssistant.main.CanIFinish, 0.5f));

		if (SessionAssistant.logic.IsComplete)
			yield break;

		SessionAssistant.main.PauseSession();
		yield return StartCoroutine(MonoSingleton<FieldCamera>.Instance.HideFieldRoutine());

		if (!SessionAssistant.logic.IsFirstMoveMaked)
		{
			MonoSingleton<SceneLoader>.Instance.LoadGarden();
			yield break;
		}

		window = UIMainController.Instance.GetWindow<UIQuitMatch3Window>("QuitMatch3PopUp");

		if (SessionAssistant.logic != null)
		{
			window.SetData(SessionAssistant.logic.Collecting);
		}

		window.OpenWindow();

		isPaused = false;
	}

	public void OnButtonMuteEffectAudioClick(bool value)
	{
		// Applies the choice to both audio systems; only AudioManager saves it.
		MonoSingleton<AudioManager>.Instance.SwitchSound(value, fromMatch3: true);
		AudioAssistant.SwitchSound(value);
	}

	public void OnButtonMuteMusicClick(bool value)
	{
		MonoSingleton<AudioManager>.Instance.SwitchMusic(value, fromMatch3: true);
		AudioAssistant.SwitchMusic(value);
	}
}
