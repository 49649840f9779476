using UnityEngine;
using TMPro;

public class FpsCounterC : MonoBehaviour
{
	// Attach this to any object to make a frames/second indicator.
	//
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	//
	// It is also fairly accurate at very low FPS counts (<10).
	// We do this not by simply counting frames per interval, but
	// by accumulating FPS for each frame. This way we end up with
	// correct overall FPS even if the interval renders something like
	// 5.5 frames.
 
	public TMP_Text Text;
	public float updateInterval = 0.5f;
	
	private float accum = 0.0f;
	private float frames = 0.0f;
	private float timeleft;
	private bool isEnable;
 
	void Start()
	{
		timeleft = updateInterval;  
		isEnable = ResourceManager.GetGeneralSettings().DebugMode;
	}
 
	void Update()
	{
		if (isEnable)
		{
			timeleft -= Time.deltaTime;
			accum += Time.timeScale /Time.deltaTime;
			++frames;
 
			if( timeleft <= 0.0 )
			{
				Text.text = "FPS - " + (accum/frames).ToString("f2");
				timeleft = updateInterval;
				accum = 0.0f;
				frames = 0.0f;
			}
		}
		else
		{
			Text.enabled = false;
		}
		
			
	}
}
