/*
 * Sets a 60 fps target with vsync off, since vsync would override it, then adds the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadStartScene : MonoBehaviour
{
	public void Start()
	{
		Application.targetFrameRate = 60;
		QualitySettings.vSyncCount = 0;
		var inst = MemoryWarningHandler.Instance;
		SceneManager.LoadScene("MenuScene", LoadSceneMode.Additive);
	}
}
