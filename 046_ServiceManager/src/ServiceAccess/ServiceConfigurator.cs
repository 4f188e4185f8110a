using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace ServiceAccess
{
    /// <summary>
    /// Reads a service's configuration from the Windows Service Control Manager.
    /// </summary>
    public class ServiceConfigurator
    {
        private const uint SERVICE_CONFIG_FAILURE_ACTIONS = 2;

        private readonly ServiceController _service;

        /// <summary>
        /// The action the Service Control Manager takes when the service fails (SC_ACTION_TYPE).
        /// </summary>
        public enum RestartActionEnum
        {
            None = 0,
            Restart_it = 1,
            Reboot = 2,
            Run_command = 3
        }

        /// <summary>
        /// One failure action and its delay in milliseconds, laid out as the native SC_ACTION.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SC_ACTION
        {
            public RestartActionEnum type;
            public uint delay;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SERVICE_FAILURE_ACTIONS
        {
            public uint dwResetPeriod;
            public IntPtr lpRebootMsg;
            public IntPtr lpCommand;
            public uint cActions;
            public IntPtr lpsaActions;
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool QueryServiceConfig2(SafeHandle hService, uint dwInfoLevel, IntPtr lpBuffer, int cbBufSize, out int pcbBytesNeeded);

        public ServiceConfigurator(ServiceController service)
        {
            _service = service;
        }

        /// <summary>
        /// Returns the service's failure actions in the order the Service Control Manager runs them.
        /// </summary>
        public SC_ACTION[] GetFailureActions()
        {
            int needed;
            // The first call only asks for the buffer size.
            QueryServiceConfig2(_service.ServiceHandle, SERVICE_CONFIG_FAILURE_ACTIONS, IntPtr.Zero, 0, out needed);
            IntPtr buffer = Marshal.AllocHGlobal(needed);
            try
            {
                if (!QueryServiceConfig2(_service.ServiceHandle, SERVICE_CONFIG_FAILURE_ACTIONS, buffer, needed, out needed))
                    throw new Win32Exception();
                var failureActions = (SERVICE_FAILURE_ACTIONS)Marshal.PtrToStructure(buffer, typeof(SERVICE_FAILURE_ACTIONS));
                var actions = new SC_ACTION[failureActions.cActions];
                int size = Marshal.SizeOf(typeof(SC_ACTION));
                for (int i = 0; i < actions.Length; i++)
                    actions[i] = (SC_ACTION)Marshal.PtrToStructure(failureActions.lpsaActions + i * size, typeof(SC_ACTION));
                return actions;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
