// Stand-in for the BackOffice analytics SDK's CustomParams (BackOfficeSDK): part of a plain stand-in of an analytics service; holds an event's parameters.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BackOfficeSDK
{
    public class CustomParams
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutInt(string key, int value)
        {
            _values[key] = value;
        }

        public void PutDouble(string key, double value)
        {
            _values[key] = value;
        }

        public void PutString(string key, string value)
        {
            _values[key] = value;
        }

        public override string ToString()
        {
            return string.Join(", ", _values.Select(x => x.Key + "=" + System.Convert.ToString(x.Value, CultureInfo.InvariantCulture)));
        }
    }
}
