// Collects the parameters of one custom analytics event and sends it (to devtodev, to the BackOffice, or held back until analytics starts).
public interface IAnalyticsCustomEventsSender
{
    void AddParam(string key, int value);

    void AddParam(string key, double value);

    void AddParam(string key, string value);

    void Send(string eventName);
}
