/*
 * Mirrors Unity's log output into a TextMeshPro text area. HandleLog is subscribed to
 * Application.logMessageReceived only while the component is enabled, and each message is appended
 * to a queue. Update then copies the joined text to TextArea every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MyLog : MonoBehaviour
{
    public TMP_Text TextArea;

    private string myLog;
    private Queue myLogQueue = new Queue();

    void Start()
    {
    }

    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        myLog = logString;
        string newString = "\n [" + type + "] : " + myLog;
        myLogQueue.Enqueue(newString);
        if (type == LogType.Exception)
        {
            newString = "\n" + stackTrace;
            myLogQueue.Enqueue(newString);
        }
        // The whole queue is joined again on every message, so myLog holds every entry received so
        // far, oldest first, each on its own line.
        myLog = string.Empty;
        foreach (string mylog in myLogQueue)
        {
            myLog += mylog;
        }
    }

    void Update()
    {
        if (TextArea != null)
        {
            TextArea.text = myLog;
        }
    }

    void OnGUI()
    {
    }
}
