/*
 * Adds no members and is serialized as CP with inherited response data only.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "CP")]
    public class CloseConnectionResponse : ProcessHistorianResponse
    {
    }
}
