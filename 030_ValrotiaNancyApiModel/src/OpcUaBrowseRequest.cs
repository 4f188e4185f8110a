namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Which node of an OPC UA session to browse, and whether below it too (035's
    /// OpcUaBrowseRequest on the wire).
    /// </summary>
    public class OpcUaBrowseRequest
    {
        public OpcUaBrowseRequest(string NodeId = null, string SessionId = null, bool? Recursive = null)
        {
            this.NodeId = NodeId;
            this.SessionId = SessionId;
            this.Recursive = Recursive;
        }

        public string NodeId { get; set; }

        public string SessionId { get; set; }

        public bool? Recursive { get; set; }
    }
}
