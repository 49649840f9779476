using DevToDev;

// Sends a custom event to devtodev: the parameters added are gathered in CustomEventParams and sent with the event's name.
public class DtdEventSender : IAnalyticsCustomEventsSender {
    private CustomEventParams _params;

    public void AddParam(string key, int value) {
        GetParams().AddParam(key, value);
    }

    public void AddParam(string key, double value) {
        GetParams().AddParam(key, value);
    }

    public void AddParam(string key, string value) {
        GetParams().AddParam(key, value);
    }

    public void Send(string eventName) {
        Analytics.CustomEvent(eventName, GetParams());
        _params = null;
    }

    private CustomEventParams GetParams() {
        if (_params == null)
            _params = new CustomEventParams();
        return _params;
    }
}
