using System;
using System.Runtime.InteropServices;

namespace Valrotia
{
    /// <summary>
    /// wintrust_data_fileinfo
    /// </summary>
    internal struct WINTRUST_FILE_INFO : IDisposable
    {
        /// <summary>
        /// Size of structure
        /// </summary>
        public uint cbStruct;
        /// <summary>
        /// Name of file to be verified.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pcwszFilePath;
        /// <summary>
        /// File to be verified, or INVALID_HANDLE_VALUE
        /// </summary>
        public IntPtr hFile;
        /// <summary>
        /// GUID for pgd
        /// </summary>
        public IntPtr pgKnownSubject;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">the name of the file to be verified</param>
        public WINTRUST_FILE_INFO(string fileName, Guid subject)
        {
            // Win32 structures carry their own size, and the native side reads cbStruct to know
            // which layout it was given.
            cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
            pcwszFilePath = fileName;
            // Guid.Empty means no known subject. The pointer stays zero and Dispose frees nothing.
            if (subject != System.Guid.Empty)
            {
                // This block is freed only by Dispose. Because this is a struct, copies share the
                // pointer, so exactly one copy must be disposed.
                pgKnownSubject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                Marshal.StructureToPtr(subject, pgKnownSubject, true);
            }
            else
            {
                pgKnownSubject = IntPtr.Zero;
            }
            // No handle is passed, so only the path identifies the file.
            hFile = IntPtr.Zero;
        }
        #region IDisposable Members
        /// <summary>
        /// Explicitly disposes of the object
        /// </summary>
        public void Dispose() { Dispose(true); }
        /// <summary>
        /// Internal disposer
        /// </summary>
        /// <param name="disposing">whether we're disposing up the callstack</param>
        private void Dispose(bool disposing)
        {
            if (pgKnownSubject != IntPtr.Zero)
            {
                Marshal.DestroyStructure(pgKnownSubject, typeof(Guid));
                Marshal.FreeHGlobal(pgKnownSubject);
            }
        }
        #endregion
    }

    /// <summary>
    /// Unmanaged memory wrapper
    /// </summary>
    internal sealed class UnmanagedPointer : IDisposable
    {
        /// <summary>
        /// Member pointer to use
        /// </summary>
        private IntPtr m_ptr;
        /// <summary>
        /// How it's allocated
        /// </summary>
        private AllocMethod m_meth;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ptr">pointer to our resource</param>
        /// <param name="method">the allocation method</param>
        internal UnmanagedPointer(IntPtr ptr, AllocMethod method)
        {
            // The wrapper takes ownership of ptr and frees it on Dispose or in the finalizer.
            m_meth = method;
            m_ptr = ptr;
        }
        /// <summary>
        /// Dispose the object
        /// </summary>
        ~UnmanagedPointer() { Dispose(false); }
        /// <summary>
        /// Internal Dispose
        /// </summary>
        /// <param name="disposing">whether we're disposing up the callstack</param>
        private void Dispose(bool disposing)
        {
            // The zero check, together with the reset below, makes repeated Dispose calls do
            // nothing.
            if (m_ptr != IntPtr.Zero)
            {
                // The free call must match the allocator named at construction.
                if (m_meth == AllocMethod.HGlobal)
                    Marshal.FreeHGlobal(m_ptr);
                else if (m_meth == AllocMethod.CoTaskMem)
                    Marshal.FreeCoTaskMem(m_ptr);
                m_ptr = IntPtr.Zero;
            }
            // After an explicit Dispose the finalizer is no longer needed.
            if (disposing) GC.SuppressFinalize(this);
        }
        #region IDisposable Members
        /// <summary>
        /// Explicitly disposes of the object
        /// </summary>
        public void Dispose() { Dispose(true); }
        #endregion
        /// <summary>
        /// An easy conversion operator
        /// </summary>
        /// <param name="ptr">the unmanaged pointer</param>
        /// <returns>the raw data pointer</returns>
        public static implicit operator IntPtr(UnmanagedPointer ptr)
        {
            // Returns the current pointer, which is zero after disposal. Raw copies taken earlier
            // are not tracked.
            return ptr.m_ptr;
        }
    }
}
