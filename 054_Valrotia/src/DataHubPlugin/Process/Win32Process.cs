/*
 * Starts a program through the Win32 CreateProcess call with the CREATE_NO_WINDOW flag and wraps
 * the new process in a Process object.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DataHubPlugin.Process
{
    public class Win32Process
    {
        private const uint CREATE_NO_WINDOW = 0x08000000;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool CreateProcess(
            string lpApplicationName,
            string lpCommandLine,
            IntPtr lpProcessAttributes,
            IntPtr lpThreadAttributes,
            bool bInheritHandles,
            uint dwCreationFlags,
            IntPtr lpEnvironment,
            string lpCurrentDirectory,
            [In] ref STARTUPINFO lpStartupInfo,
            out PROCESS_INFORMATION lpProcessInformation);

        /// <summary>
        /// Only FileName, Arguments and WorkingDirectory are taken from info; the other settings it
        /// carries are not passed on. The command line repeats FileName before the arguments, as
        /// programs expect to find their own name there. Zero pointers leave the security
        /// attributes and environment at the system defaults, and no handles are inherited. Returns
        /// null when CreateProcess reports failure.
        /// </summary>
        public static System.Diagnostics.Process Start(ProcessStartInfo info)
        {
            STARTUPINFO startInfo = new STARTUPINFO();

            System.Diagnostics.Process process = null;
            bool processStarted = CreateProcess(info.FileName, info.FileName + " " + info.Arguments, new IntPtr(), new IntPtr(), false, CREATE_NO_WINDOW, new IntPtr(), info.WorkingDirectory, ref startInfo, out PROCESS_INFORMATION processInfo);
            if (processStarted)
            {
                process = System.Diagnostics.Process.GetProcessById(processInfo.dwProcessId);
            }

            return process;
        }
    }
}
