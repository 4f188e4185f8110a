/*
 * Data contracts for directory, file, image and root entries, all derived from DTOBase, serialized
 * under short member names such as "phash", "dirs", "tmb" and "dim".
 */
using System.Runtime.Serialization;

namespace ElFinder.DTO
{
    [DataContract]
    internal class DirectoryDTO : DTOBase
    {
        [System.Runtime.Serialization.DataMember(Name = "phash")]
        public string ParentHash { get; set; }

        /// <summary>
        /// Kept as a byte rather than a bool, so it serializes as a number.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "dirs")]
        public byte ContainsChildDirs { get; set; }
    }

    [DataContract]
    internal class FileDTO : DTOBase
    {
        [System.Runtime.Serialization.DataMember(Name = "phash")]
        public string ParentHash { get; set; }
    }

    [DataContract]
    internal class ImageDTO : FileDTO
    {
        /// <summary>
        /// Typed as object so any serializable thumbnail value can be sent.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "tmb")]
        public object Thumbnail { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "dim")]
        public string Dimension { get; set; }
    }

    [DataContract]
    internal class RootDTO : DTOBase
    {
        [System.Runtime.Serialization.DataMember(Name = "volumeId")]
        public string VolumeId { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "dirs")]
        public byte Dirs { get; set; }

    }
}
