/*
 * Collects facts about the running process: its command line from a WMI query, executable name and
 * folder, the arguments after the executable, the base directory, and whether it runs in session
 * 0. ProcessHelper wraps construction and can launch a file with no visible window.
 */
using System;
using System.Management;
using System.Security.Principal;
using System.Diagnostics;
using System.IO;
using System.Security;


namespace Plugin_AutoUpdate
{
    public class ProcessInfo
    {
        public string Path;
        public string ProgramName;
        public Process MyProcess;
        public String CommandLine;
        public String Arguments;
        public String RunInDir;

        public bool IsService;

        public string DataHubName;

        public ProcessInfo(string serviceName)
        {
            MyProcess = Process.GetCurrentProcess();
            CommandLine = GetCommandLine(MyProcess.Id);

            ProgramName = MyProcess.MainModule.ModuleName;
            Path = Directory.GetParent(MyProcess.MainModule.FileName).FullName;

            string matchedName = ProgramName;
            // The program name is searched first with its extension, then without, because the
            // command line may name the executable either way; if neither is found, the
            // constructor throws.
            int pos = CommandLine.IndexOf(matchedName, StringComparison.OrdinalIgnoreCase);
            if (pos == -1)
            {
                matchedName = System.IO.Path.GetFileNameWithoutExtension(ProgramName);
                pos = CommandLine.IndexOf(matchedName, StringComparison.OrdinalIgnoreCase);
            }

            if (pos == -1)
                throw new System.Exception("Program name: " + ProgramName + " not found in command line: " + CommandLine);

            pos += matchedName.Length;
            // Skipping spaces and quotes drops the closing quote around a quoted path, so
            // "\"C:\dir\app.exe\" -s x" yields Arguments "-s x".
            while (pos < CommandLine.Length && (CommandLine[pos] == ' ' || CommandLine[pos] == '"'))
                pos++;

            if (pos >= CommandLine.Length)
                Arguments = String.Empty;
            else
                Arguments = CommandLine.Substring(pos);

            RunInDir = AppDomain.CurrentDomain.BaseDirectory;

            // Session 0 is the non-interactive session Windows services run in, so a process there
            // is taken as a service.
            IsService = MyProcess.SessionId == 0;

            DataHubName = serviceName;
        }

        private string GetCommandLine(int pid)
        {
        
            string wmiQuery = "SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + pid;

            using (var searcher = new ManagementObjectSearcher(wmiQuery))
            {
                foreach (var item in searcher.Get())
                {
                    // Only the first WMI result is used; null is returned if the query finds no
                    // process.
                    return item["CommandLine"] as string;
                }
            }

            return null;
        }
    }

    public class ProcessHelper
    {

        public static ProcessInfo GetProcessInfo(string serviceName)
        {

            return new ProcessInfo(serviceName);
        }

        public static void Start(string filename)
        {
            var info = new ProcessStartInfo(filename);
            // The file is launched hidden with no window, and Process.Start returns without
            // waiting for it to exit.
            info.CreateNoWindow = true;
            info.WindowStyle = ProcessWindowStyle.Hidden;

            Process.Start(info);
        }
    }


}
