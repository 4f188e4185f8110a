/*
 * Response for adding extended properties. It holds an overall TagExtendedPropertyStatus, an error
 * text and a list of per-tag results named as failures, serialized as TEPRES.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "TEPRES")]
    public class AddTagExtendedPropertyResponse : ProcessHistorianResponse
    {
        /// <summary>
        /// If this member is absent from the message, it deserializes as null rather than as an
        /// empty array.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "r")]
        public TagExtendedPropertyResult[] FailedResults { get; set; }

        [DataMember(Name = "s")]
        public TagExtendedPropertyStatus OperationStatus { get; set; }

        [DataMember(Name = "em")]
        public string ErrorMessage { get; set; }
    }
}
