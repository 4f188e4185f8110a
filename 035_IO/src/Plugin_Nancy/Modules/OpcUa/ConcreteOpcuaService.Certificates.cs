using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using IO.Swagger.config.Models;
using Opc.Ua.Configuration;
using Plugin_OPCUA;

namespace Plugin_Nancy.Modules.OpcUa
{
    public partial class ConcreteOpcuaService
    {
        /// <summary>
        /// Moves the certificate into the store through the plugin: it is added there and deleted
        /// from every other store the service knows (AllCertificateStores).
        /// </summary>
        private ErrorCode MoveCertificateToStore(X509Certificate2 cert, CertificateStoreId storeId, out string message)
        {
            var otherStores = AllCertificateStores().Select(s => new CertificateStoreId(s.StoreType, s.StorePath)).ToList();
            return MainThread.Current.MoveCertificates(null, storeId, new List<X509Certificate2> { cert }, otherStores, out message) ? ErrorCode.None : ErrorCode.Error;
        }
    }
}
