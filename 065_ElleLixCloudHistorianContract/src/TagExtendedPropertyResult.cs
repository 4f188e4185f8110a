/*
 * Per-tag outcome in the extended property responses: the tag name, an error message string and a
 * structured HistorianError.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "TEPT")]
    public class TagExtendedPropertyResult
    {
        [DataMember(Name = "e")]
        public string ErrorMessage { get; set; }

        [DataMember(Name = "tn")]
        public string TagName { get; set; }

        [DataMember(Name = "he")]
        public HistorianError Error { get; set; }
    }
}
