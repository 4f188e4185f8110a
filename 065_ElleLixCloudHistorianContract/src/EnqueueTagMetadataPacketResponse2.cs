using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    /// <summary>
    /// Returns tag status as a raw byte array under key a, instead of as CreateTagResponse objects.
    /// </summary>
    [DataContract(Namespace = "NCH", Name = "MP2")]
    public class EnqueueTagMetadataPacketResponse2 : ProcessHistorianResponse
    {
        [DataMember(Name = "a")]
        public byte[] TagStatus { get; set; }
    }
}
