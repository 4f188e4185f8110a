/*
 * Adds no members and sends only inherited ProcessHistorianRequest data, as contract CR.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "CR")]
    public class CloseConnectionRequest : ProcessHistorianRequest
    {
    }
}
