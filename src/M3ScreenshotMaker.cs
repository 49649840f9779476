/*
 * Walks a range of match-3 levels one at a time. For each level it loads it, shows the field,
 * waits `_waitTime` seconds, saves a screenshot, then starts the next index until it passes
 * `_endIndex`.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;

public class M3ScreenshotMaker : MonoSingleton<M3ScreenshotMaker>
{
	private int _startIndex = 0;
	private int _endIndex = 0;
	private float _waitTime = 0.0f;

	private int _currentIndex = 0;

	public void Run(int startIndex, int endIndex, float waitTime)
	{
		_startIndex = startIndex;
		_endIndex = endIndex;
		_waitTime = waitTime;

		_currentIndex = _startIndex;
		StartCoroutine(LoadLevel(_currentIndex));
	}

	private void LoadNext()
	{
		_currentIndex++;
		// The start index is loaded before any bound check, so if `endIndex` is below `startIndex`
		// exactly one level is still captured.
		if (_currentIndex > _endIndex)
		{
			return;
		}
		StartCoroutine(LoadLevel(_currentIndex));
	}

	private IEnumerator LoadLevel(int index)
	{
		LevelLoadController.LoadLevel(index);
		MonoSingleton<FieldCamera>.Instance.ShowField();
		yield return new WaitForSeconds(_waitTime);
		Capture(index);
		yield return new WaitForEndOfFrame();
		LoadNext();
	}

	private void Capture(int index)
	{
		Debug.Log("CAPTURE " + index);
		// The index is zero-padded to four digits, so level 7 is saved as
		// `m3_screenshot_0007.png`.
		ScreenCapture.CaptureScreenshot(string.Format("m3/m3_screenshot_{0:0000}.png", index), 1);
	}

}
