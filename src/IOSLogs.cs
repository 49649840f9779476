/*
 * Subscribes a cached static callback to Unity's log-message event each time this singleton
 * component runs Awake.
 */
using UnityEngine;
public class IOSLogs : MonoSingleton<IOSLogs>
{
    
    static Application.LogCallback logCallback;
    void Awake()
    {
        if (logCallback == null)
        {
            logCallback = LogToiOS;
        }
        Application.logMessageReceived += logCallback;
    }
    public static void LogToiOS(string logString, string stackTrace, LogType type)
    {
    }
}
