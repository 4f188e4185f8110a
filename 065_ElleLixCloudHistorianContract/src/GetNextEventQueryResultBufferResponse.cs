/*
 * Returns the next event query result as raw bytes under key r, in a layout this contract does not
 * describe.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "QNRE")]
    public class GetNextEventQueryResultBufferResponse : ProcessHistorianResponse
    {
        [DataMember(Name = "r")]
        public byte[] ResultBuffer { get; set; }
    }
}
