/*
 * Three counter functions; Count is zero, the default value.
 */
namespace Valrotia.DataHubWebView.Controls
{
    public enum CounterFunctions
    {
        Count,
        ModuloCount,
        Toggle
    }
}
