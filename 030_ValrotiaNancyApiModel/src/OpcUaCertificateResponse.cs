namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// A certificate with a code and message (035's OpcUaCertificateResponse on the wire), sent
    /// and received by the OPC UA certificate operations.
    /// </summary>
    public class OpcUaCertificateResponse
    {
        public OpcUaCertificateResponse(ErrorCode Code = ErrorCode.None, OpcUaCertificate Certificate = null, string Message = null)
        {
            this.Code = Code;
            this.Certificate = Certificate;
            this.Message = Message;
        }

        public ErrorCode Code { get; set; }

        public OpcUaCertificate Certificate { get; set; }

        public string Message { get; set; }
    }
}
