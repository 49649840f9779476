using UnityEngine;

// Google Analytics of the page that hosts the WebGL build. Only the browser has it: on other
// platforms (this build included) the events are dropped, as WebGLUtils does with the browser features.
public class WebglGoogleAnalytics
{
    public void TrackEvent(string category, string action)
    {
        if (Application.platform != RuntimePlatform.WebGLPlayer)
            return;

        Debug.Log("GA event: " + category + " / " + action);
    }
}
