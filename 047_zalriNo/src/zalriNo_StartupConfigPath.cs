using System;
using System.IO;

namespace zalriNo
{
    public partial class CAppManager
    {
        /// <summary>
        /// Returns the path of the hcap application list, StartupConfig.xml in the program's base
        /// folder, or null when the program has no base folder.
        /// </summary>
        public static string GetStartupConfigFilePath()
        {
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            if (string.IsNullOrEmpty(baseDir))
                return null;
            return Path.Combine(baseDir, "StartupConfig.xml");
        }
    }
}
