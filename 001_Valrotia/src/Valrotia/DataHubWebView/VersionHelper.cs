using System;
using System.Globalization;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The application's version, and the major.minor number of a version text that the hub and
    /// the client compare (a server older than 9.1 is refused).
    /// </summary>
    public static class VersionHelper
    {
        public static string AppVersion
        {
            get { return Valrotia.Version.GetString(); }
        }

        /// <summary>
        /// "10.0.2.948" gives 10.0; "9.1" gives 9.1; null, empty or unreadable text gives 0.
        /// </summary>
        public static double GetVersionMajorMinor(string version)
        {
            if (string.IsNullOrEmpty(version))
                return 0;
            string[] parts = version.Trim().Split('.');
            double majorMinor;
            string text = parts.Length > 1 ? parts[0] + "." + parts[1] : parts[0];
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out majorMinor) ? majorMinor : 0;
        }
    }
}
