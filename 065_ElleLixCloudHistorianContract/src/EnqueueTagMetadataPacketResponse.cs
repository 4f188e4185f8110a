using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    /// <summary>
    /// Inherits the CreateTagResponse array from CreateTagsResponse and is serialized under
    /// contract name MP.
    /// </summary>
    [DataContract(Namespace = "NCH", Name = "MP")]
    public class EnqueueTagMetadataPacketResponse : CreateTagsResponse
    {
    }
}
