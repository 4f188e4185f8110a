/*
 * Response carrying an array of tag Guids named UnknownTags, serialized as ETP with the array
 * under key a. If the array is missing from the message, it deserializes as null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "ETP")]
    public class CheckForExistenceOfTagsResponse : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Already Released. Cannot change the contract")]
        [DataMember(Name = "a")]
        public Guid[] UnknownTags { get; set; }
    }
}
