/*
 * Returns the next query result as raw bytes under key r, contract QNR. An absent buffer
 * deserializes as null, and these types give that case no further meaning.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "QNR")]
    public class GetNextQueryResultBufferResponse : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "r")]
        public byte[] ResultBuffer { get; set; }
    }
}
