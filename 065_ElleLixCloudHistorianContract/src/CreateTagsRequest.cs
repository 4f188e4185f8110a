/*
 * Request holding an array of TagConfiguration entries. It is serialized as CTSR, with the array
 * under member key c.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "CTSR")]
    public class CreateTagsRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Already Released. Cannot change the contract")]
        [DataMember(Name = "c")]
        public TagConfiguration[] Configuration { get; set; }
    }
}
