/*
 * Adds no members and is serialized as HEDP with inherited response data only.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "HEDP")]
    public class EnqueueEventDataPacketResponse : ProcessHistorianResponse
    {
    }
}
