/*
 * Adds no members and is serialized as QERE with inherited response data only.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "QERE")]
    public class EndEventQueryResponse : ProcessHistorianResponse
    {
    }
}
