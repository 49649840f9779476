/// <summary>
/// Fans every AddParam and Send call out to each child sender in array order, so one event can be
/// built and sent through several senders at once. Each child gets the same keys and values, and an
/// empty children array makes every call do nothing.
/// </summary>
public class CompositeEventSender : IAnalyticsCustomEventsSender {
    readonly IAnalyticsCustomEventsSender[] _children;

    public CompositeEventSender(params IAnalyticsCustomEventsSender[] children) {
        _children = children;
    }

    public void AddParam(string key, int value) {
        for (int i = 0; i < _children.Length; i++) {
            _children[i].AddParam(key, value);
        }
    }

    public void AddParam(string key, double value) {
        for (int i = 0; i < _children.Length; i++) {
            _children[i].AddParam(key, value);
        }
    }

    public void AddParam(string key, string value) {
        for (int i = 0; i < _children.Length; i++) {
            _children[i].AddParam(key, value);
        }
    }

    public void Send(string eventName) {
        for (int i = 0; i < _children.Length; i++) {
            _children[i].Send(eventName);
        }
    }
}
