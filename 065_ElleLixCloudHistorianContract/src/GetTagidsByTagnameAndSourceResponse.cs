/*
 * Returns tag ids as one byte array under key i, contract GDR. The contract carries no element
 * count or layout for these bytes, so callers must decode them by a format agreed elsewhere.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "GDR")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagname", Justification = "Backward comptability")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagids", Justification = "Backward comptability")]
    public class GetTagidsByTagnameAndSourceResponse : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "i")]
        public byte[] TagIdBytes { get; set; }
    }
}
