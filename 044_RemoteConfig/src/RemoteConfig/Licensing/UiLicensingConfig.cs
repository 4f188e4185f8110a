/*
 * Turns the licensing configuration into bindable counts and flags for the UI. Whenever a Config
 * change notification arrives and Config is non-null, UpdateCounts looks up each license type with
 * a platform-prefixed regular expression. It then recomputes the TCP and WebView in-use,
 * available, total and peak counts, plus the unlimited flags for TCP, DDE, OPC DA and the
 * MIR-based tunnel. Every setter raises PropertyChanged only when its value actually changes, so a
 * recompute that yields the same numbers stays silent.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Text.RegularExpressions;
using Valrotia.NancyApi.Model;
using RemoteConfig.InfluxDB;

namespace RemoteConfig.Licensing
{
    public class UiLicensingConfig : UiFeatureConfig<LicensingConfiguration>, INotifyPropertyChanged
    {
        #region Fields and Properties
        private int _tcpUseCount;
        public int TcpUseCount
        {
            get { return _tcpUseCount; }
            set { if (_tcpUseCount == value) return; _tcpUseCount = value; OnPropertyChanged("TcpUseCount"); }
        }

        private int _tcpAvailableCount;
        public int TcpAvailableCount
        {
            get { return _tcpAvailableCount; }
            set { if (_tcpAvailableCount == value) return; _tcpAvailableCount = value; OnPropertyChanged("TcpAvailableCount"); }
        }

        private int _tcpTotalCount;
        public int TcpTotalCount
        {
            get { return _tcpTotalCount; }
            set { if (_tcpTotalCount == value) return; _tcpTotalCount = value; OnPropertyChanged("TcpTotalCount"); }
        }

        private int _tcpPeakUseCount;
        public int TcpPeakUseCount
        {
            get { return _tcpPeakUseCount; }
            set { if (_tcpPeakUseCount == value) return; _tcpPeakUseCount = value; OnPropertyChanged("TcpPeakUseCount"); }
        }

        private int _webViewUseCount;
        public int WebViewUseCount
        {
            get { return _webViewUseCount; }
            set { if (_webViewUseCount == value) return; _webViewUseCount = value; OnPropertyChanged("WebViewUseCount"); }
        }

        private int _webViewAvailableCount;
        public int WebViewAvailableCount
        {
            get { return _webViewAvailableCount; }
            set { if (_webViewAvailableCount == value) return; _webViewAvailableCount = value; OnPropertyChanged("WebViewAvailableCount"); }
        }

        private int _webViewTotalCount;
        public int WebViewTotalCount
        {
            get { return _webViewTotalCount; }
            set { if (_webViewTotalCount == value) return; _webViewTotalCount = value; OnPropertyChanged("WebViewTotalCount"); }
        }

        private int _webViewPeakUseCount;
        public int WebViewPeakUseCount
        {
            get { return _webViewPeakUseCount; }
            set { if (_webViewPeakUseCount == value) return; _webViewPeakUseCount = value; OnPropertyChanged("WebViewPeakUseCount"); }
        }

        private bool _isUnlimitedTCP;
        public bool IsUnlimitedTCP
        {
            get { return _isUnlimitedTCP; }
            set { if (_isUnlimitedTCP == value) return; _isUnlimitedTCP = value; OnPropertyChanged("IsUnlimitedTCP"); }
        }

        private bool _isUnlimitedDDE;
        public bool IsUnlimitedDDE
        {
            get { return _isUnlimitedDDE; }
            set { if (_isUnlimitedDDE == value) return; _isUnlimitedDDE = value; OnPropertyChanged("IsUnlimitedDDE"); }
        }

        private bool _isUnlimitedTunnel;
        public bool IsUnlimitedTunnel
        {
            get { return _isUnlimitedTunnel; }
            set { if (_isUnlimitedTunnel == value) return; _isUnlimitedTunnel = value; OnPropertyChanged("IsUnlimitedTunnel"); }
        }

        private bool _isUnlimitedOPC;
        public bool IsUnlimitedOpcDa
        {
            get { return _isUnlimitedOPC; }
            set { if (_isUnlimitedOPC == value) return; _isUnlimitedOPC = value; OnPropertyChanged("IsUnlimitedOpcDa"); }
        }

        /// <summary>
        /// Both display toggles start off and are plain bindable state that UpdateCounts never
        /// touches.
        /// </summary>
        private bool _showUnusedLicenses = false;
        public bool ShowUnusedLicenses
        {
            get { return _showUnusedLicenses; }
            set { if (_showUnusedLicenses == value) return; _showUnusedLicenses = value; OnPropertyChanged("ShowUnusedLicenses"); }
        }

        private bool _hideUnlicensedComponents = false;
        public bool HideUnlicensedComponents
        {
            get { return _hideUnlicensedComponents; }
            set { if (_hideUnlicensedComponents == value) return; _hideUnlicensedComponents = value; OnPropertyChanged("HideUnlicensedComponents"); }
        }

        public const int NODE = 0;
        public const int USE = 1;
        public const int GROUP = 2;
        #endregion

        #region Construction
        /// <summary>
        /// This platform alternation heads every lookup pattern, and GetLicenseType appends the
        /// wanted type name and the configured suffix to it.
        /// </summary>
        public const string LicensePrefix = "(win|lin|qnx)";

        public UiLicensingConfig()
        {
            // The object listens to its own notifications, which is how a new Config triggers a
            // recount.
            PropertyChanged += UiLicensingConfig_PropertyChanged;
        }
        #endregion

        #region Event Handlers

        private void UiLicensingConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the Config notification matters here. The setters inside UpdateCounts raise
            // their own notifications, which re-enter this handler and are ignored by the name
            // test. The null check also guards the Config dereference in GetLicenseType.
            if (e.PropertyName == "Config" && Config != null)
            {
                UpdateCounts();
            }
        }
        #endregion
        #region Util Functions

        private int IntOf(int? value)
        {
            // Missing values count as zero, so absent license fields give zero counts instead of
            // breaking the arithmetic.
            return value == null ? 0 : (int)value;
        }

        private void UpdateCounts()
        {
            var licRuntime = GetLicenseType("TCP");
            if (licRuntime != null)
            {
                // Permanent[1] is taken as the total, and available is clamped at zero. For
                // example, with 10 permanent and 12 in use, available is Math.Max(-2, 0) = 0 while
                // the use count shows 12.
                var permanent = IntOf(licRuntime.Permanent[1]);
                var inUse = IntOf(licRuntime.UsesInUse);
                var available = Math.Max(permanent - inUse, 0);

                TcpUseCount = inUse;
                TcpAvailableCount = available;
                TcpTotalCount = permanent;
                TcpPeakUseCount = IntOf(licRuntime.UsesPeak);

                // The unlimited flag comes from Permanent[0] plus Expiring[0], whatever the local
                // names say, and any positive sum, such as 0 + 1, sets IsUnlimitedTCP.
                var expiring = IntOf(licRuntime.Permanent[0]);

                var available2 = IntOf(licRuntime.Expiring[0]);
                IsUnlimitedTCP = (expiring + available2 > 0) ? true : false;
            }
            else
            {
                // Without a TCP license every count is reset to zero, so values from a previous
                // Config don't linger.
                TcpUseCount = TcpAvailableCount = TcpTotalCount = TcpPeakUseCount = 0;
                IsUnlimitedTCP = false;

            }

            // WebView gets counts but no unlimited flag. The dot in the name is a regex wildcard,
            // so it matches any character in that position.
            var licWebView = GetLicenseType("WV1.0");
            if (licWebView != null)
            {
                var permanent = IntOf(licWebView.Permanent[1]);
                var inUse = IntOf(licWebView.UsesInUse);
                var available = Math.Max(permanent - inUse, 0);

                WebViewUseCount = inUse;
                WebViewAvailableCount = available;
                WebViewTotalCount = permanent;
                WebViewPeakUseCount = IntOf(licWebView.UsesPeak);
            }
            else
            {
                WebViewUseCount = WebViewAvailableCount = WebViewTotalCount = WebViewPeakUseCount = 0;
            }

            // DDE, OPC DA and the MIR-based tunnel flag use only the unlimited test. It is true
            // when Permanent[0] + Expiring[0] > 0, and false when the type is missing or both
            // values are zero or null.
            var licDDE = GetLicenseType("DDE");
            if (licDDE != null)
            {
                var permanent = IntOf(licDDE.Permanent[0]);
                var available = IntOf(licDDE.Expiring[0]);
                IsUnlimitedDDE = (permanent + available > 0) ? true : false;
            }
            else
            {
                IsUnlimitedDDE = false;
            }

            var licOPC = GetLicenseType("OPC");
            if (licOPC != null)
            {
                var permanent = IntOf(licOPC.Permanent[0]);
                var available = IntOf(licOPC.Expiring[0]);
                IsUnlimitedOpcDa = (permanent + available > 0) ? true : false;
            }
            else
            {
                IsUnlimitedOpcDa = false;
            }

            var licMIR = GetLicenseType("MIR");
            if (licMIR != null)
            {
                var permanent = IntOf(licMIR.Permanent[0]);
                var available = IntOf(licMIR.Expiring[0]);
                IsUnlimitedTunnel = (permanent + available > 0) ? true : false;
            }
            else
            {
                IsUnlimitedTunnel = false;
            }
        }

        private UiLicenseType GetLicenseType(string name)
        {
            // This builds an unanchored pattern such as (win|lin|qnx).*TCP followed by the suffix,
            // which is also read as regex text. Regex.IsMatch succeeds wherever the pattern occurs
            // in the name.
            var pattern = LicensePrefix + ".*" + name + Config.LicenseInfo.Suffix;
            // The first matching type in list order wins. When none matches, null is returned, and
            // UpdateCounts treats that as an absent license.
            return Config.LicenseInfo.Types.FirstOrDefault(lic => Regex.IsMatch(lic.Name, pattern));
        }
        #endregion
    }
}
