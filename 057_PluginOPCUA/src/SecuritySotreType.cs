using System.IdentityModel.Selectors;
using System.ServiceModel;
using Opc.Ua;
using Opc.Ua.Configuration;
using Opc.Ua.Client;
using System.Windows.Forms;
using Opc.Ua.Client.Controls;
using Plugin_OPCUA;
using System.ServiceModel.Configuration;


namespace Plugin_OPCUA
{
    /// <summary>
    /// Lists the certificate stores used to secure server connections; Unknown comes first, so it
    /// has the default value 0.
    /// </summary>
    public enum SecurityStoreType
    {
        Unknown,
        ApplicationCertificate,
        TrustedIssuerCertificates,
        TrustedPeerPrimaryCertificates,
        TrustedPeerSecondaryCertificates,
        RejectedCertificateStore,
        Temporary
    }
}
