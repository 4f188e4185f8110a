/*
 * Request listing the tag Guids whose existence is checked. It is serialized as ETR, with the
 * array under member key a.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "ETR")]
    public class CheckForExistenceOfTagsRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Already Released. Cannot change the contract")]
        [DataMember(Name = "a")]
        public Guid[] TagIds { get; set; }
    }
}
