using System;
using System.Linq;

namespace Valrotia.DataHubWebView.Literals.VersionSupport.ConfigClassPersistence
{
    public static class Markers
    {
        /// <summary>
        /// Name of an attribute that appears on the root element of every file that contains DataHubWebView information
        /// and tells what version of config class persistence is supported; the attribute is optional only for older
        /// config class persistence versions.
        /// </summary>
        public const string ConfigClassVersionAttribute = "Version";
        /// <summary>
        /// Name of an attribute that appears on the root element of every file that contains DataHubWebView UI information
        /// and records the application version from which the information came.
        /// </summary>
        public const string AppVersionAttribute = "AppVersion";
    }
}
