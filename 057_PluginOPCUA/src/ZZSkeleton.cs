namespace Plugin_OPCUA {
public class OpcUaConfigWindow : OpcUaForm { }
public class DataAccessServer : Opc.Ua.Server.StandardServer { }
}
