namespace Valrotia.DataHubWebView.Literals.Configuration
{
    /// <summary>
    /// Default values used in the configuration of data connections
    /// </summary>
    public static class DataConnectionDefaults
    {
        /// <summary>
        /// By default use port 80 for the data connection
        /// </summary>
        public const int WebPort = 80;
        
        /// <summary>
        /// Default value for the TCP proxy port
        /// </summary>
        public const int TcpPort = 4502;

        /// <summary>
        /// Default value for the authorised domains
        /// </summary>
        public const string Domains = "";
        
        /// <summary>
        /// Default start page for the data connection
        /// </summary>
        public const string StartPage = "";

        /// <summary>
        /// Default host name for web browsing
        /// </summary>
        public const string Host = "*";
        
        /// <summary>
        /// Default organization name required to gain access
        /// </summary>
        public const string Organization = "";
        
        /// <summary>
        /// Default user name required to gain access
        /// </summary>
        public const string Username = "";
        
        /// <summary>
        /// Default password required to gain access
        /// </summary>
        public const string Password = "";
    }
}
