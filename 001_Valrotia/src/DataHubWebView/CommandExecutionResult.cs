namespace DataHubWebView
{
    /// <summary>
    /// Returned by each command when executed.
    /// </summary>
    public class CommandExecutionResult
    {
        /// <summary>
        /// Holds the outcome of one command run, with an optional message.
        /// </summary>
        public bool IsSuccess
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }
}
