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
        ReplaceExisting,
        // The modes of the remote configuration program's own CSV imports (044), which keep them
        // in this specification: what the imported rows do to the items a list holds already.
        ReplaceAll,
        ReplaceMatching,
        ReplaceChanged,
        ReplaceSame,
        ReplaceNone,
        Replace,
        DoNotReplace,
        CheckExisting,
        RetainAll,
        RetainChanged,
        RetainSourceOnly
    }
}
