/*
 * Dialog view model that exposes a single trace filter configuration object and calls
 * OnPropertyChanged whenever a different value is assigned.
 */
using System;

namespace DataHubWebView.Core
{
    public class TraceFilterConfigViewModel : BaseDialogViewModel
    {
        private TraceFilterConfiguration _config;

        public TraceFilterConfiguration Config
        {
            get
            {
                return _config;
            }
            set
            {
                // Equality follows the configuration's Equals, so an equal replacement is ignored.
                if (object.Equals(this._config, value))
                {
                    return;
                }
                this._config = value;
                this.OnPropertyChanged(nameof(Config));
            }
        }
    }
}
