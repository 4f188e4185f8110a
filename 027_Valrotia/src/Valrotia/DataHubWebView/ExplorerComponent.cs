namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Values run from 1 to 6 with no zero member, so a defaulted field holds 0, which matches no
    /// name.
    /// </summary>
    public enum ExplorerComponent
    {
        PageExplorer = 0x01,
        ControlExplorer = 0x02,
        PropertyExplorer = 0x03,
        MessageExplorer = 0x04,
        PagePropertiesExplorer = 0x05,
        ScriptExplorer = 0x06
    }
}
