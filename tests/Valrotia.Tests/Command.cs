using System.Diagnostics;

namespace Valrotia.Tests
{
    static class Command
    {
        /// <summary>
        /// Runs a program to its end and returns what it printed on standard output; what it prints
        /// on standard error is dropped.
        /// </summary>
        public static string Run(string file, string arguments)
        {
            var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                process.BeginErrorReadLine();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
