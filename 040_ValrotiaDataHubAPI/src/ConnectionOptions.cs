/*
 * Holds connection settings as public fields, filled in by the caller and read by the connection
 * classes. It also derives a login name and checks whether credentials, proxy credentials and a
 * parent session are present. ReconnectDelay is the only field with an initializer.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Valrotia.DataHubAPI
{
    public class ConnectionOptions
    {
        public string Hostname;
        public int Port;
        public int WebPort;
        public bool IsHttps;
        public string Domain;
        public string Username;
        public string Password;
        public Guid ParentSessionId;
        public string DefaultDomain;
        public string ProxyHostname;
        public int ProxyPort;
        public string ProxyUsername;
        public string ProxyPassword;
        public int Heartbeat;
        public int Timeout;
        public int ReconnectDelay = 5000;
        public string Organization;
        public bool IsSsl;
        public X509Certificate ClientCertificate;
        public bool AcceptInvalidCertificates;

        /// <summary>
        /// Prefixes Organization only when Username has no "/". For example, "org1" with "user1"
        /// gives "org1/user1", while "other/user1" is returned unchanged. An empty Username gives
        /// null.
        /// </summary>
        public string FullUsername
        {
            get
            {
                if (!string.IsNullOrEmpty(Username))
                {
                    if (!string.IsNullOrEmpty(Organization) && !Username.Contains("/"))
                    {
                        return Organization + "/" + Username;
                    }
                    return Username;
                }
                return null;
            }
        }

        public bool HasCredentials => !string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password);
        public bool HasProxyCredentials => !string.IsNullOrEmpty(ProxyUsername) && !string.IsNullOrEmpty(ProxyPassword);
        /// <summary>
        /// True for any Guid other than Guid.Empty.
        /// </summary>
        public bool HasParentSessionId => ParentSessionId != Guid.Empty;
    }
}
