namespace Opc.Ua.Configuration { public class CertificateHolder : System.MarshalByRefObject {} public enum CommandType {} public enum CommandAction {} public class CommandArgument {} public class SslBindingCertificateCommand : CertificateCommand {} }
namespace HttpNamespaceManager.Lib { public class HttpApi {} }
namespace HttpNamespaceManager.Lib.AccessControl { public enum LocalAllocFlags {} }
