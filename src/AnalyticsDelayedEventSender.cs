/*
 * Collects parameters into an AnalyticsDelayedEvent and, on Send, hands the finished event to the
 * callback given at construction instead of transmitting it, then starts a fresh empty event.
 */
using System;
using System.Collections.Generic;

public class AnalyticsDelayedEventSender : IAnalyticsCustomEventsSender {
    AnalyticsDelayedEvent _event;
    readonly Action<AnalyticsDelayedEvent> _addMethod;
    public AnalyticsDelayedEventSender(Action<AnalyticsDelayedEvent> addMethod) {
        _addMethod = addMethod;
    }
    public void AddParam(string key, int value) {
        // The list is created on the first value of its type, so a type that never gets a value
        // stays null in the delivered event.
        var list = _event.DictInts ?? (_event.DictInts = new List<KeyValuePair<string, int>>());
        list.Add(new KeyValuePair<string, int>(key, value));
    }

    public void AddParam(string key, double value) {
        var list = _event.DictFloats ?? (_event.DictFloats = new List<KeyValuePair<string, double>>());
        list.Add(new KeyValuePair<string, double>(key, value));
    }

    public void AddParam(string key, string value) {
        var list = _event.DictStrings ?? (_event.DictStrings = new List<KeyValuePair<string, string>>());
        list.Add(new KeyValuePair<string, string>(key, value));
    }

    public void Send(string eventName) {
        _event.EventName = eventName;
        _addMethod.Invoke(_event);
        // Resetting the struct clears its list references, so later AddParam calls build new lists
        // instead of adding to the event already handed to the callback.
        _event = new AnalyticsDelayedEvent();
    }
}
