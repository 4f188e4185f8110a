namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// There is no None member; an unset value (0) is FirstLastNumeric.
    /// </summary>
    public enum PagerDisplayMode
    {
        FirstLastNumeric,
        FirstLastPreviousNext,
        FirstLastPreviousNextNumeric,
        Numeric,
        PreviousNext,
        PreviousNextNumeric,
        // The names the data pager (004) uses for the numeric modes.
        NumericAndPreviousNext = PreviousNextNumeric, NumericWithAllAndPreviousNext = FirstLastPreviousNextNumeric, NumericWithAll = FirstLastNumeric
    }
}
