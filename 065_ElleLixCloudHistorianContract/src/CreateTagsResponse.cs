/*
 * Response holding an array of CreateTagResponse entries as contract CTSP.
 * EnqueueTagMetadataPacketResponse derives from it and so carries the same array under key RR.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "CTSP")]
    public class CreateTagsResponse : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Already Released. Cannot change the contract")]
        [DataMember(Name = "RR")]
        public CreateTagResponse[] TagCreationReponses { get; set; }
    }
}
