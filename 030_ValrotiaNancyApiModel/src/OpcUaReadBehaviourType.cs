/*
 * Names read behaviours, carried in JSON by name, so reordering the members leaves that JSON
 * unchanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OpcUaReadBehaviourType
    {
        Subscription, SyncRead, AsyncRead
    }
}
