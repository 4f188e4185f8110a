namespace DataHubWebView.Core
{
    /// <summary>
    /// Plain settings object. Members start at the values set in the constructor, not at false and
    /// null.
    /// </summary>
    public class TraceFilterConfiguration
    {
        /// <summary>
        /// If true, then messages with TraceInfo.Category of EventClassification.General will be traced
        /// </summary>
        public bool IncludeGeneral { get; set; }

        /// <summary>
        /// If true, then messages with TraceInfo.Category of EventClassification.Administration will be traced
        /// </summary>
        public bool IncludeAdministration { get; set; }

        /// <summary>
        /// If true, then messages with TraceInfo.Category of EventClassification.ApplicationStatus will be traced
        /// </summary>
        public bool IncludeApplicationStatus { get; set; }

        /// <summary>
        /// If true, then messages with TraceInfo.Category of EventClassification.ConnectionStatus will be traced
        /// </summary>
        public bool IncludeConnectionStatus { get; set; }

        /// <summary>
        /// If true, then messages with TraceInfo.Level of EventLevel.Verbose will be traced
        /// </summary>
        public bool IncludeVerbose { get; set; }

        /// <summary>
        /// If true, then messages with TraceInfo.Level of EventLevel.Information will be traced
        /// </summary>
        public bool IncludeInformation { get; set; }

        /// <summary>
        /// If true, then messages with TraceInfo.Level of EventLevel.Warning will be traced
        /// </summary>
        public bool IncludeWarning { get; set; }

        /// <summary>
        /// If true, then messages with TraceInfo.Level of EventLevel.Error will be traced
        /// </summary>
        public bool IncludeError { get; set; }

        /// <summary>
        /// If true, then only non-empty messages container a sub string ContainsText will be traced
        /// </summary>
        public bool IncludeContainsText { get; set; }

        /// <summary>
        /// Only non-empty messages with TraceInfo.Content 'containing' this string will be traced
        /// </summary>
        public string ContainsText { get; set; }

        /// <summary>
        /// Defaults enable the Administration and ConnectionStatus categories and the Warning and
        /// Error levels; General, ApplicationStatus, Verbose and Information start disabled.
        /// </summary>
        public TraceFilterConfiguration()
        {
            IncludeGeneral = false;
            IncludeAdministration = true;
            IncludeApplicationStatus = false;
            IncludeConnectionStatus = true;
            IncludeVerbose = false;
            IncludeInformation = false;
            IncludeWarning = true;
            IncludeError = true;
            IncludeContainsText = false;
            // ContainsText is preset while IncludeContainsText starts false, so setting only the
            // flag later enables matching on this text.
            ContainsText = ".ExecuteCommand:";
        }
    }
}
