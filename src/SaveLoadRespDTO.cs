/*
 * Holds a loaded save: its id, save state and the long values date and ts.
 */
using System;

// ReSharper disable once CheckNamespace
[Serializable]
public class SaveLoadRespDTO {
    public string id;
    public SavesData state;
    public long date;
    public long ts;
}
