/*
 * Asks for the extended properties of the listed tag names, sent under key tn as contract RTEPREQ.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "RTEPREQ")]
    public class RetrieveTagExtendedPropertyRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "tn")]
        public string[] TagNames { get; set; }
    }
}
