/*
 * Adds no members and is serialized as IEP with inherited response data only.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "IEP")]
    public class ForwardEventSnapshotResponse : ProcessHistorianResponse
    {
    }
}
