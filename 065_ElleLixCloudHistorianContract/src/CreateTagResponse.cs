/*
 * Result for one tag, carrying its Guid under key a. CreateTagsResponse holds an array of these.
 */
using System;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "CTRP")]
    public class CreateTagResponse : ProcessHistorianResponse
    {
        [DataMember(Name = "a")]
        public Guid TagId { get; set; }
    }
}
