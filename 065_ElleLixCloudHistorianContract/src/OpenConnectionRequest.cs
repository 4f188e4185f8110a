/*
 * Opens a session for a data source Guid with a token string, as contract OR.
 * OpenConnectionResponse returns the session id as a string.
 */
using System;
using System.Runtime.Serialization;
namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "OR")]
    public class OpenConnectionRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "a")]
        public Guid DataSourceId { get; set; }

        [DataMember(Name = "b")]
        public string Token { get; set; }
    }
}
