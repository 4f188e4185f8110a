/*
 * Names write behaviours, written to JSON as "SyncBehavior" or "AsyncBehavior".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OpcUaWriteBehaviourType
    {
        SyncBehavior,
        AsyncBehavior
    }
}
