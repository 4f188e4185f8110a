namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// An OPC UA certificate (035's OpcUaCertificate on the wire): its Base64 content, the decoded
    /// certificate and the store it is in.
    /// </summary>
    public class OpcUaCertificate
    {
        public OpcUaCertificate(string Base64Content = null, object Certificate = null, string StoreType = null, string StorePath = null)
        {
            this.Base64Content = Base64Content;
            this.Certificate = Certificate;
            this.StoreType = StoreType;
            this.StorePath = StorePath;
        }

        public string Base64Content { get; set; }

        public object Certificate { get; set; }

        public string StoreType { get; set; }

        public string StorePath { get; set; }

        public OpcUaCertificate Copy()
        {
            return (OpcUaCertificate)MemberwiseClone();
        }
    }
}
