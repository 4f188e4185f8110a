using System;
using System.Linq;

namespace HttpNamespaceManager.Lib.AccessControl
{
	#region Util class
	/// <summary>
	/// Kernel32 API wrapper
	/// </summary>
	static class Util
	{
		#region Public method
		/// <summary>
		/// Formats a message string for a system error code.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		static extern uint FormatMessage(
            uint dwFlags, IntPtr lpSource, UInt32 dwMessageId, uint dwLanguageId,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
             ref string lpBuffer, int nSize, IntPtr[] Arguments);

		/// <summary>
		/// Retrieves the calling thread's last-error code value. The last - error code is maintained on a per - thread basis. Multiple threads do not overwrite each other's last - error code.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("kernel32.dll")]
		internal static extern uint GetLastError();//Get last error from LocalAlloc

		/// <summary>
		/// Allocates the specified number of bytes from the heap.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Kernel32.dll")]
		internal static extern IntPtr LocalAlloc(LocalAllocFlags uFlags, uint uBytes);

		/// <summary>
		/// Frees the specified local memory object and invalidates its handle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("Kernel32.dll")]
		internal static extern IntPtr LocalFree(IntPtr hMem);

		/// <summary>
		/// Get the error message from last error code.
		/// </summary>
		/// <param name="errorCode">Error code</param>
		/// <returns>Error message</returns>
		internal static string GetErrorMessage(uint errorCode)
		{
			// FORMAT_MESSAGE_ALLOCATE_BUFFER makes the system allocate the output buffer. With it,
			// nSize is the minimum number of characters to allocate, not a limit.
			const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
			const uint FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
			const uint FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;

            // IGNORE_INSERTS leaves %n insert sequences as literal text, so the null Arguments
            // array passed below is not read.
            int dwFlags = FORMAT_MESSAGE_ALLOCATE_BUFFER | (int)FORMAT_MESSAGE_FROM_SYSTEM | (int)FORMAT_MESSAGE_IGNORE_INSERTS;
            IntPtr lpSource = new IntPtr();
            string lpBuffer = "";

			// Language 0 lets the system choose the message language. lpSource is ignored when
			// FORMAT_MESSAGE_FROM_SYSTEM is set.
			FormatMessage((uint)dwFlags, lpSource, errorCode, 0, ref lpBuffer, 512, null);

			return lpBuffer.ToString();
		}
		#endregion
	}
	#endregion
}
