namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// A data domain an OPC UA user group may see (035's OpcUaAllowedDataDomain on the wire).
    /// </summary>
    public class OpcUaAllowedDataDomain
    {
        public OpcUaAllowedDataDomain(string DomainName = null, bool? IsEnabled = null)
        {
            this.DomainName = DomainName;
            this.IsEnabled = IsEnabled;
        }

        public string DomainName { get; set; }

        public bool? IsEnabled { get; set; }

        public OpcUaAllowedDataDomain Copy()
        {
            return (OpcUaAllowedDataDomain)MemberwiseClone();
        }
    }
}
