/*
 * Unity component that drives GameServer polling. Once Time.time passes NextCheckTime it calls
 * CheckServer on each frame, and it forwards pause, resume and quit to the session tracker.
 */
using UnityEngine;

public class GameServerUpdater : MonoBehaviour {

	private GameServer _target;

	public void StartUpdater(GameServer target)
	{
		_target = target;
		enabled = true;
	}

	void Update()
	{
		if (Time.time > _target.NextCheckTime)
			_target.CheckServer ();
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (_target == null)
			return;

		if (pauseStatus)
		{
			_target.SessionTracker.OnAppPause ();
		}
		else
		{
			_target.SessionTracker.OnAppResume ();

			// A disabled updater still reports the resume to the tracker but skips the immediate
			// server check.
			if (enabled)
				_target.CheckServer ();
		}
	}

	void OnApplicationQuit()
	{
		if (_target == null)
			return;

		_target.SessionTracker.OnAppDestroy ();
	}
}
