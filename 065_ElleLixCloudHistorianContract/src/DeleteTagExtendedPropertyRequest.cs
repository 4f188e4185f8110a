/*
 * Request carrying DeleteTagExtendedPropertyGroup entries, each holding one tag name with its
 * property names. It is serialized under contract DELTEPGREQ with the array under key dtepgs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "DELTEPGREQ")]
    public class DeleteTagExtendedPropertyRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "dtepgs")]
        public DeleteTagExtendedPropertyGroup[] DeleteTagExtendedPropertyGroups { get; set; }
    }
}
