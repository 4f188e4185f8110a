/*
 * Calls Winsock directly on raw socket handles: it closes them, turns one into a managed Socket,
 * and receives or sends bytes straight into pinned managed arrays.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Valrotia;
using Valrotia.DataHub;

namespace Plugin_AspHost
{
    class SocketHelper
    {
        [DllImport("ws2_32.dll")]
        static extern int recv([In] IntPtr socketHandle, [In] IntPtr buffer, [In] int count, [In] SocketFlags socketFlags);

        [DllImport("ws2_32.dll")]
        static extern int send([In] IntPtr socketHandle, [In] IntPtr buffer, [In] int count, [In] SocketFlags socketFlags);

        [DllImport("ws2_32.dll")]
        static extern int WSADuplicateSocket([In] IntPtr socketHandle, [In] IntPtr processID, [In] IntPtr lpProtocolInfo);

        [DllImport("ws2_32.dll")]
        static extern int closesocket([In] IntPtr socketHandle);        

        public static void CloseSocket(IntPtr winsockSocket)
        {
            SocketHelper.closesocket(winsockSocket);
        }

        /// <summary>
        /// WSADuplicateSocket is asked to describe the handle for the current process, and those
        /// bytes build a managed Socket marked as connected.
        /// </summary>
        public unsafe static Socket ConvertSocket(IntPtr winsockSocket)
        {
            // Fixed-size buffer that the native call fills with protocol information.
            byte[] protocolInfoBytes = new byte[ 628 ];

            fixed ( byte* protocolInfoBytesPtr = protocolInfoBytes)
            {
                SocketHelper.WSADuplicateSocket(winsockSocket,
                                                new IntPtr(System.Diagnostics.Process.GetCurrentProcess().Id),
                                                new IntPtr(protocolInfoBytesPtr));
            }

            return new Socket(new SocketInformation{
                Options = SocketInformationOptions.Connected,
                ProtocolInformation = protocolInfoBytes });
        }

        /// <summary>
        /// Returns the raw recv result. Because offset must be below buffer.Length, an empty buffer
        /// always throws; with length 10, offset 4 and size 6 pass, while size 7 throws.
        /// </summary>
        public unsafe static int Receive(IntPtr socketHandle, Byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            if (socketHandle == IntPtr.Zero)
                throw new ArgumentException("socket");

            if (buffer == null)
                throw new ArgumentNullException("buffer");

            if (offset < 0 || offset >= buffer.Length)
                throw new ArgumentOutOfRangeException("offset");

            if (size < 0 || (offset + size) > buffer.Length)
                throw new ArgumentOutOfRangeException("size");

            // Pinning keeps the array from moving while native code writes to bytesPtr + offset.
            fixed(byte* bytesPtr = buffer)
                return SocketHelper.recv(socketHandle, new IntPtr(bytesPtr + offset), size, socketFlags);
        }

        /// <summary>
        /// Same checks and return convention as Receive, but passes the bytes to Winsock's send.
        /// </summary>
        public unsafe static int Send(IntPtr socketHandle, Byte[] buffer, int offset, int size, SocketFlags socketFlags)
        {
            if (socketHandle == IntPtr.Zero)
                throw new ArgumentException("socket");

            if (buffer == null)
                throw new ArgumentNullException("buffer");

            if (offset < 0 || offset >= buffer.Length)
                throw new ArgumentOutOfRangeException("offset");

            if (size < 0 || (offset + size) > buffer.Length)
                throw new ArgumentOutOfRangeException("size");

            fixed(byte* bytesPtr = buffer)
                return SocketHelper.send(socketHandle, new IntPtr(bytesPtr + offset), size, socketFlags);
        }
    }
}
