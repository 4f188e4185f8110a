/*
 * Adds no members and is serialized as SP with inherited response data only.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "SP")]
    public class ForwardSnapshotResponse : ProcessHistorianResponse
    {
    }
}
