/*
 * Filters messages by level before handing them to Trace: each Trace method forwards its message
 * and caller-info flag only when the matching WriteXToTrace switch is true. The information,
 * warning and error switches start true, while the verbose switch is an auto-property that
 * defaults to false, so verbose messages are dropped until it is turned on. Each instance keeps
 * its own switches.
 */
namespace Valrotia.DataHubWebView.Diagnostics
{
    public class ManagedTrace
    {
        /// <summary>
        /// Starts true, unlike WriteVerboseToTrace, so these levels pass through until a caller
        /// clears them.
        /// </summary>
        private bool _writeInformationToTrace = true;
        private bool _writeWarningToTrace = true;
        private bool _writeErrorToTrace = true;

        private bool _writeInformationToOutput = true;
        private bool _writeWarningToOutput = true;
        private bool _writeErrorToOutput = true;

        public bool WriteVerboseToTrace { get; set; }
        public bool WriteVerboseToOutput { get; set; }

        /// <summary>
        /// Returns without calling Trace while WriteVerboseToTrace is false; addCallerInfo passes
        /// through unchanged.
        /// </summary>
        public void TraceVerbose(string message, bool addCallerInfo = true)
        {
            if (WriteVerboseToTrace)
            {
                Trace.TraceVerbose(message, addCallerInfo);
            }
        }


        public bool WriteInformationToTrace
        {
            get { return _writeInformationToTrace; }
            set { _writeInformationToTrace = value; }
        }

        public bool WriteWarningToTrace
        {
            get { return _writeWarningToTrace; }
            set { _writeWarningToTrace = value; }
        }

        public bool WriteErrorToTrace
        {
            get { return _writeErrorToTrace; }
            set { _writeErrorToTrace = value; }
        }

        public bool WriteInformationToOutput
        {
            get { return _writeInformationToOutput; }
            set { _writeInformationToOutput = value; }
        }

        public bool WriteWarningToOutput
        {
            get { return _writeWarningToOutput; }
            set { _writeWarningToOutput = value; }
        }

        public bool WriteErrorToOutput
        {
            get { return _writeErrorToOutput; }
            set { _writeErrorToOutput = value; }
        }


        public void TraceInformation(string message, bool addCallerInfo = true)
        {
            if (WriteInformationToTrace)
            {
                Trace.TraceInformation(message, addCallerInfo);
            }
        }

        public void TraceWarning(string message, bool addCallerInfo = true)
        {
            if (WriteWarningToTrace)
            {
                Trace.TraceWarning(message, addCallerInfo);
            }
        }

        /// <summary>
        /// Errors are dropped like any other level when WriteErrorToTrace is false.
        /// </summary>
        public void TraceError(string message, bool addCallerInfo = true)
        {
            if (WriteErrorToTrace)
            {
                Trace.TraceError(message, addCallerInfo);
            }
        }
    }
}
