/*
 * Stores log messages, with their type and device model, in a second JSON file kept the same way
 * as the crash reports: load the container, append, rewrite.
 */
using UnityEngine;
using System;
using System.IO;


[System.Serializable]
public class LogsReport
{
    public string DayTime;
    public string DeviceModel;
    public string Condition;
    public string Type;


    public LogsReport()
    {
       
    }
    
    public void SaveDataToJson()
    {
        // Each save rereads and rewrites the whole file, so its cost grows with the number of
        // stored entries.
        var serData = LoadDataFromJson() ?? new LogsContainer();
        serData.Reports.Add(this);
        var savedData = JsonUtility.ToJson(serData, true);
        Debug.LogWarning("savedData:" + savedData);
        if (string.IsNullOrEmpty(savedData))
        {
            Debug.LogWarning("NOT Generate ReportsContainer json ");
            return;
        }


        var path = Path.Combine(Application.persistentDataPath, "logMessages.json");
        using (TextWriter writer = File.CreateText(path))
        {
            writer.WriteLine(savedData);
            Debug.LogWarning("Save Reports to:" + path);
        }
    }

    /// <summary>
    /// An empty file returns null; a missing file returns an empty LogsContainer.
    /// </summary>
    public LogsContainer LoadDataFromJson()
    {
        var path = Path.Combine(Application.persistentDataPath, "logMessages.json");
        if (File.Exists(path))
        {
            var json = File.ReadAllText(path);
            if (string.IsNullOrEmpty(json))
            {
                Debug.LogWarning("logMessages NOT Loading");
                return null;
            }

            var data = JsonUtility.FromJson<LogsContainer>(json);
            Debug.Log("Load logMessages from:" + path);
            Debug.Log("logMessages json:" + json);
            return data;
        }
        else
        {
            return new LogsContainer();
        }
    }

    /// <summary>
    /// Checks only that the file is present; an existing but empty file still counts.
    /// </summary>
    public static bool IsExist()
    {
        var path = Path.Combine(Application.persistentDataPath, "logMessages.json");
        return File.Exists(path);
    }

}
