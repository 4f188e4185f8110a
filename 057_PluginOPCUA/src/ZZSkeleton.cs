namespace Plugin_OPCUA {
public class OpcUaConfigWindow : OpcUaForm { }
public class HttpsClientValidator { }
public class DataHubCertificateValidator : Opc.Ua.CertificateValidator { }
public class OpcUaConnectionManager { }
public class DataAccessServer : Opc.Ua.Server.StandardServer { }
public abstract class DataPointExpander { }
public class EnhancedCertificateStoreIdentifier : Opc.Ua.CertificateStoreIdentifier { }
public interface IEnable { }
public interface IAccessibleNodeState { }
public interface IAttributedConditionState { }
public interface IDataHubCommand { }
public class MultipleSelectTreeView : System.Windows.Forms.TreeView { }
public class ConnectionTestDlg : OpcUaForm { }
public class AdvancedClientSettings : OpcUaForm { }
}

