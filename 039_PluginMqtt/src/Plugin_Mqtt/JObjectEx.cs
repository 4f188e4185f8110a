/*
 * Lets callers add any value under a name: arrays become a JArray of their elements, existing
 * JTokens are added as they are, and anything else, null included, is wrapped in a JValue.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Plugin_Mqtt
{
    public class JObjectEx : JObject
    {
        public void Add(string name, object value)
        {
            JToken val = null;
            if ((value != null) && (value.GetType().IsArray))
            {
                var newArr = new JArray(value);
                val = newArr;
            }
            else if (value is JToken)
            {
                val = (JToken)value;
            }
            else
            {
                val = new JValue(value);
            }
            base.Add(name, val);
        }
    }
}
