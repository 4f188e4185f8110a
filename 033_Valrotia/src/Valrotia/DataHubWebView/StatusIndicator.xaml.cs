/*
 * Builds the status indicator control by loading its layout from XAML.
 */
namespace Valrotia.DataHubWebView
{
    public partial class StatusIndicator
    {
        public StatusIndicator()
        {
            // Named fields such as StatusIndicatorImage stay null until this runs.
            InitializeComponent();
        }
    }
}
