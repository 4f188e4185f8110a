namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Each member is a distinct bit, so values can be OR-ed, for example OK | Cancel = 3.
    /// </summary>
    public enum DialogButtons
    {
        None = 0,
        Cancel = 1,
        OK = 2,
        Yes = 4,
        No = 8,
        Custom1 = 16,
        Custom2 = 32,
        Custom3 = 64
    }
}
