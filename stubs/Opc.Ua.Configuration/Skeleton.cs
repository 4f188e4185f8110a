// skeleton
namespace Opc.Ua.Configuration {
public class ApplicationInstance { }
public class ConfigurationExecutor { }
public class CertificateCommand { }
public enum CertificateCommandAction { }
public class CertificateStoreId { }
public class HostEnumeratorEventArgs : System.EventArgs { }
}
