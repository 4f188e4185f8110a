/*
 * The three explorers, numbered from 1, so zero names none of them.
 */
namespace Valrotia.DataHubWebView
{
    public enum ExplorerComponent
    {
        PageExplorer = 1,
        ControlExplorer = 2,
        PropertyExplorer = 3
    }
}
