/*
 * Responds to low-memory warnings with a lazily created singleton component that is kept across
 * scene loads. It forces a garbage collection, unloads unused assets and reports the warning to
 * analytics if the analytics controller already exists.
 */
using UnityEngine;

public class MemoryWarningHandler : MonoBehaviour
{
    #region Singletone

    private static MemoryWarningHandler _instance;
    public static MemoryWarningHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                var handler = new GameObject("MemoryWarningHandler");
                DontDestroyOnLoad(handler);
                _instance = handler.AddComponent<MemoryWarningHandler>();
            }
            return _instance;
        }
    }

    #endregion

    public void ReceiveMemoryWarning(string msg)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log("ReceiveMemoryMarning !!!");
        }

        #region free resources

        // Collecting first releases managed references, so UnloadUnusedAssets can find more assets
        // that are no longer referenced.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        #endregion

        #region tracking memory warning info

        // Checking HasInstance first means the analytics controller is not created just to record
        // this warning.
        if (AnalyticsController.HasInstance)
        {
            AnalyticsController.Instance.TrackMemoryWarningReceived();
        }

        #endregion
    }
    
}
