/*
 * Sends tag names paired with source ids, packed into a single byte array, as contract GDQ. The
 * packing is defined outside these types. The matching response also answers with a byte array,
 * not typed objects.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "GDQ")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagname", Justification = "Backward comptability")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagids", Justification = "Backward comptability")]
    public class GetTagidsByTagnameAndSourceRequest : ProcessHistorianRequest
    {
        /// <summary>
        /// Several attributes sit on this one property. Only DataMember affects serialization; the
        /// SuppressMessage entries act on code analysis alone.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "t")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagname", Justification = "Backward comptability")]
        public byte[] TagnameSourceIdBytes { get; set; }
    }
}
