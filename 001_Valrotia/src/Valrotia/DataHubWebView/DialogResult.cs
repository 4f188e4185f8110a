/*
 * Dialog outcomes; values skip numbers, so Yes is 6 and Custom 15.
 */
namespace Valrotia.DataHubWebView
{
    public enum DialogResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7,
        Custom = 15
    }
}
