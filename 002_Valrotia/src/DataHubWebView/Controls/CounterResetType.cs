/*
 * Counter reset choices; None is zero, the default value.
 */
namespace Valrotia.DataHubWebView.Controls
{
    public enum CounterResetType
    {
        None,
        OnEnable,
        OnDisable
    }
}
