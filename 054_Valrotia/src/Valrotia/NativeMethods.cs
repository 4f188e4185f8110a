using System;
using System.Runtime.InteropServices;

namespace Valrotia
{
    /// <summary>
    /// The Windows DHCP client API (dhcpcsvc.dll) that AzureDetector asks for DHCP options.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("dhcpcsvc.dll", CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int DhcpCApiInitialize(out uint version);

        [DllImport("dhcpcsvc.dll", CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int DhcpCApiCleanup();

        [DllImport("dhcpcsvc.dll", CharSet = CharSet.Unicode, SetLastError = false)]
        public static extern int DhcpRequestParams(DhcpRequestFlags flags, IntPtr reserved, string adapterName, IntPtr classId,
            DHCPCAPI_PARAMS_ARRAY sendParams, DHCPCAPI_PARAMS_ARRAY recdParams, IntPtr buffer, ref uint size, string requestIdStr);

        [Flags]
        public enum DhcpRequestFlags : uint
        {
            DHCPCAPI_REQUEST_PERSISTENT = 0x01,
            DHCPCAPI_REQUEST_SYNCHRONOUS = 0x02
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DHCPCAPI_PARAMS_ARRAY
        {
            public uint nParams;
            public IntPtr Params;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DHCPCAPI_PARAMS
        {
            public uint Flags;
            public uint OptionId;
            [MarshalAs(UnmanagedType.Bool)]
            public bool IsVendor;
            public IntPtr Data;
            public uint nBytesData;
        }
    }
}
