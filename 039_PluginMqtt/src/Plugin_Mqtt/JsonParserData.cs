/*
 * Holds one piece of parsed JSON together with a nesting level and its topic data, and forwards
 * path lookups to the ValueOf and GetDate helpers on JToken.
 */
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Plugin_Mqtt
{
    public class JsonParserData
    {
        public object Json { get; set; }
        public int Level { get; set; }
        public TopicData Data { get; set; }
        /// <summary>
        /// False for a null token; otherwise true when its Type matches any listed type, so passing
        /// no types at all gives false.
        /// </summary>
        public static bool IsTypeOf(JToken token, params JTokenType[] tokenTypes)
        {
            if (token == null)
            {
                return false;
            }
            else
            {
                return tokenTypes.Any(x => token.Type == x);
            }

        }
        
        public JsonParserData(object json)
        {
            Json = json;

        }
        /// <summary>
        /// Json must hold a JToken here, or the cast throws InvalidCastException.
        /// </summary>
        public object ValueOf(string path, object defaultValue = null)
        {
            var val = ((JToken)Json).ValueOf(path, defaultValue);
            return val;
        }


        public object GetDate(string path)
        {
            var val = ((JToken)Json).GetDate(path);
            return val;
        }
    }

}
