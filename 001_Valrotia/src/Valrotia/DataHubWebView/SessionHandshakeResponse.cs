namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The hub's answer to Security/CreateSession.dhreq: the new session's id and the client
    /// address it is bound to, and the AES session key and IV encrypted with the client's RSA public
    /// key, with test data encrypted with that session key.
    /// </summary>
    public class SessionHandshakeResponse
    {
        public string SessionId { get; set; }
        public string OriginalSessionId { get; set; }
        public string IPAddress { get; set; }
        public string SKey { get; set; }
        public string SIV { get; set; }
        public string TestData { get; set; }
        public string ServerVersion { get; set; }
        public bool IsCloudConfiguration { get; set; }
    }
}
