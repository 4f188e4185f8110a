using System.Collections.Generic;
using System.Linq;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// An OPC UA certificate store and its certificates (035's OpcUaCertificateStore on the wire).
    /// </summary>
    public class OpcUaCertificateStore
    {
        public OpcUaCertificateStore(string StoreType = null, string StorePath = null, string StoreName = null, List<OpcUaCertificate> Certificates = null)
        {
            this.StoreType = StoreType;
            this.StorePath = StorePath;
            this.StoreName = StoreName;
            this.Certificates = Certificates;
        }

        public string StoreType { get; set; }

        public string StorePath { get; set; }

        public string StoreName { get; set; }

        public List<OpcUaCertificate> Certificates { get; set; }

        /// <summary>
        /// The copy holds copies of the certificates.
        /// </summary>
        public OpcUaCertificateStore Copy()
        {
            var copy = (OpcUaCertificateStore)MemberwiseClone();
            copy.Certificates = Certificates?.Select(c => c?.Copy()).ToList();
            return copy;
        }
    }
}
