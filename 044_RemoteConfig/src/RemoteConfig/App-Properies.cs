/*
 * Returns the folder holding the entry assembly's file, so callers can find files placed beside
 * the executable.
 */
using System.Windows;
using Valrotia;

namespace RemoteConfig
{
    public partial class App : Application
    {
        public static string ExecutableDirectory
        {
            get
            {
                return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
            }
        }
    }
}
