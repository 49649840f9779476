/*
 * Holds a request: a list of ids, sender name and id, operation, key and localization name.
 */
using System.Collections.Generic;

public class Request {
    public List<string> Ids = new List<string>();
    public string SenderName;
    public string SenderId;
    public string Operation;
    public string Key;
    public string LocalizationName { get; set; }
}
