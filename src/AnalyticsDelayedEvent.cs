/*
 * Carries one buffered event: its name plus separate key-value lists for string, integer and
 * floating-point parameters, any of which may be null.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

[StructLayout (LayoutKind.Sequential)]
public struct AnalyticsDelayedEvent {
    public string EventName { get; set; }
    public List<KeyValuePair<string, string>> DictStrings { get; set; }
    public List<KeyValuePair<string, int>> DictInts { get; set; }
    public List<KeyValuePair<string, double>> DictFloats { get; set; }
}
