/*
 * Dialog outcomes, with None 0, OK 1 and Cancel 2 numbered implicitly.
 */
namespace Valrotia.DataHubWebView
{
    public enum DialogResult
    {
        None,
        OK,
        Cancel,
        /// <summary>
        /// From here the values are explicit, so Yes is 6, No 7 and Custom 15, not continuing from
        /// Cancel.
        /// </summary>
        Yes = 6,
        No = 7,
        Custom = 15
    }
}
