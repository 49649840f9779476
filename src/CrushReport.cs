/*
 * Keeps a growing JSON file of device crash reports in the app's persistent data folder. Each
 * CrushReport saves itself by loading the whole container, appending itself and rewriting the
 * file. ReportsContainer and LogsContainer are the wrappers that JsonUtility serializes, because
 * it handles a class with public fields rather than a bare list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class ReportsContainer
{
    public List<CrushReport> Reports;


    public ReportsContainer()
    {
        Reports = new List<CrushReport>();
    }
}

[System.Serializable]
public class LogsContainer
{
    public List<LogsReport> Reports;


    public LogsContainer()
    {
        Reports = new List<LogsReport>();
    }
}

[System.Serializable]
public class CrushReport
{
    public string DayTime;
    public string DeviceModel;
    public string DeviceName;
    public string DeviceType;
    public int MemorySize;



    public CrushReport()
    {
        
    }
    
    public void SaveDataToJson()
    {
        // An existing but empty file makes LoadDataFromJson return null, which the ?? turns into a
        // fresh container, so the file is then rewritten holding only this report.
        var serData = LoadDataFromJson() ?? new ReportsContainer();
        serData.Reports.Add(this);
        var savedData = JsonUtility.ToJson(serData, true);
        Debug.LogWarning("savedData:" + savedData);
        if (string.IsNullOrEmpty(savedData))
        {
            Debug.LogWarning("NOT Generate ReportsContainer json ");
            return;
        }


        var path = Path.Combine(Application.persistentDataPath, "crushLogs.json");
        // CreateText truncates the file, so the full container has to be written each time.
        using (TextWriter writer = File.CreateText(path))
        {
            writer.WriteLine(savedData);
            Debug.LogWarning("Save Reports to:" + path);
        }
    }

    /// <summary>
    /// A missing file yields an empty container rather than null.
    /// </summary>
    public ReportsContainer LoadDataFromJson()
    {
        var path = Path.Combine(Application.persistentDataPath, "crushLogs.json");
        if (File.Exists(path))
        {
            var json = File.ReadAllText(path);
            if (string.IsNullOrEmpty(json))
            {
                Debug.LogWarning("REPORTS NOT Loading");
                return null;
            }

            var data = JsonUtility.FromJson<ReportsContainer>(json);
            Debug.LogWarning("Load Reports from:" + path);
            Debug.LogWarning("Reports json:" + json);
            return data;
        }
        else
        {
            return new ReportsContainer();
        }
    }

    public static bool IsExist()
    {
        var path = Path.Combine(Application.persistentDataPath, "crushLogs.json");
        return File.Exists(path);
    }
}
