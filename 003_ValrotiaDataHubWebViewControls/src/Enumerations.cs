namespace Valrotia.DataHubWebView.Controls
{
    public enum DataHubPointAttributes
    {
        None, Name, ShortName, FullName, QualityName, QualityValue, Timestamp, Value, VQT, Table, TableRows, TableColumns,
        // The point members the WebView's parameters bind to.
        NotSet, Default, DisplayName, Quality, QualityAsString, ValueAsString, SymbolicValue, TableData, TableDataColumns, VectorData, Path, Header, DeviceWrite
    }

    public enum BindingType
    {
        None, Point, Simple, Script
    }

    public enum BadDataAdornmentType
    {
        /// <summary>
        /// PageDefault is 0, so an unassigned value defers to the page. None is 1 here but 0 in
        /// BadDataAdornmentDefaultType, so never convert between the two by number.
        /// </summary>
        PageDefault, None, IconOnly, IconAndShading
    }

    public enum BadDataAdornmentDefaultType
    {
        None, IconOnly, IconAndShading
    }

    public enum DataSourceType
    {
        DataHub, Pachube
    }

    public enum EditorModes
    {
        Design, Run
    }

    public enum CommandExecutionState
    {
        /// <summary>
        /// New is 0, the value an unassigned State field holds.
        /// </summary>
        New, Accepted, Rejected, Completed, Failed,
        // A command the application dealt with, and one it ran (WV.ExecuteCommand takes both as done).
        Handled, Executed
    }
}
