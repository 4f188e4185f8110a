// Stand-in for the native hub core's exports and plugin objects that the .NET bridge in
// 060_Valrotia calls. The real ones are C++ inside the hub service; here the host stand-in
// (stubs/DataHub) allocates the plugin objects and fills in the function table at start.

/// <summary>
/// The native plugin thread object of the hub; Id names the thread in the host stand-in.
/// </summary>
public struct CDataHubPlugin
{
    public int Id;
}

/// <summary>
/// The .NET plugin thread, a CDataHubPlugin underneath.
/// </summary>
public struct CDotNetPlugin
{
    public CDataHubPlugin Base;
}

/// <summary>
/// The native plugin object of the hub; Id names the plugin in the host stand-in.
/// </summary>
public struct CDataHubPluginClass
{
    public int Id;
}

/// <summary>
/// The .NET plugin instance, a CDataHubPluginClass underneath.
/// </summary>
public struct CDotNetPluginInstance
{
    public CDataHubPluginClass Base;
}

/// <summary>
/// The hub functions the bridge calls; the host sets each one before it loads a plugin.
/// </summary>
public static unsafe class Plugin_DotNet_Exports
{
    public static delegate*<CDataHubPlugin*, void> SelfTerminate;

    public static delegate*<CDataHubPlugin*, int> GetPointQueueDepth;

    public static delegate*<CDataHubPlugin*, int, void> SetPointQueueDepth;

    public static delegate*<CDataHubPlugin*, int> GetPointQueueCount;

    public static delegate*<CDataHubPlugin*, int> GetPointPendingCount;

    public static delegate*<CDataHubPluginClass*, void*> OpenSettingsDatabase;

    public static delegate*<CDataHubPluginClass*, void*, void> CloseSettingsDatabase;

    /// <summary>
    /// Runs SQL on an open settings database. It answers the SQLite result code (0 when the
    /// statement ran) and gives the column names and types, the rows, the last inserted
    /// row's ID and the error message.
    /// </summary>
    public static delegate*<CDataHubPluginClass*, void*, string, out string[], out string[], out System.Collections.Generic.List<object[]>, out int, out string, int> QuerySettingsDatabase;
}
