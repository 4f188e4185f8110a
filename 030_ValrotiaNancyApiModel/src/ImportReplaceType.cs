using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Values travel as names in JSON; renaming any member breaks previously exported settings.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ImportReplaceType
    {
        ClearExisting,
        KeepExisting,
        ReplaceExisting
    }
}
