// Stand-in for the devtodev SDK's CustomEventParams (DevToDev): a plain stand-in of an analytics service;
// it gathers a custom event's parameters so that the event can be logged.
using System.Collections.Generic;
using System.Globalization;

namespace DevToDev
{
    public class CustomEventParams
    {
        private readonly Dictionary<string, string> _params = new Dictionary<string, string>();

        public void AddParam(string key, int value)
        {
            _params[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public void AddParam(string key, double value)
        {
            _params[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public void AddParam(string key, string value)
        {
            _params[key] = value;
        }

        public override string ToString()
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in _params)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            return string.Join(" ", pairs);
        }
    }
}
