namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Per the lists beside each member, only Verbose adds counts such as 1 of 2.
    /// </summary>
    public enum DataBindingSummaryType
    {
        None = 0,
        Concise = 1,        // Good, Bad, Bad / Unauthorized, Mixed
        Verbose = 2         // Good, Bad, Bad / Unauthorized, Mixed (1 of 2 bad), Mixed (1 of 2 good), Unauthorized, 0
    }
}
