using System.IO;

namespace zalriNo
{
    public partial class CAppManager
    {
        /// <summary>
        /// Returns the path of the hcap application list, StartupConfig.xml in the folder of this
        /// assembly, or null when the assembly has no folder (loaded from bytes).
        /// </summary>
        public static string GetStartupConfigFilePath()
        {
            string location = typeof(CAppManager).Assembly.Location;
            if (string.IsNullOrEmpty(location))
                return null;
            return Path.Combine(Path.GetDirectoryName(location), "StartupConfig.xml");
        }
    }
}
