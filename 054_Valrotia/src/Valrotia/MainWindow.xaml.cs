using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System;
using System.Security;

namespace Valrotia
{
    /// <summary>
    /// Authenticode
    /// </summary>
    internal static class AuthenticodeTools
    {
        /// <summary>
        /// Verifies a given file against its Authenticode signature
        /// </summary>
        /// <param name="fileName">the file to verify</param>
        /// <returns>true if signature could be verified</returns>
        public static bool IsTrusted(string fileName)
        {
            // Only status 0 counts as verified. Every nonzero status returns false.
            return WinVerifyTrust(fileName) == (uint)0;
        }
        /// <summary>
        /// This method performs a rigorous check on the file given by the
        /// path parameter to see if it is signed using Authenticode. Calls
        /// into Wintrust.dll to perform the check.
        /// </summary>
        /// <param name="fileName">the file to check</param>
        /// <returns>an unsigned int indicating a result (0 == success)</returns>
        private static uint WinVerifyTrust(string fileName)
        {
            // This is the WINTRUST_ACTION_GENERIC_VERIFY_V2 action identifier that WinVerifyTrust
            // expects.
            Guid wintrust_action_generic_verify_v2 = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
            // This stays uint.MaxValue unless the native call returns.
            uint result = uint.MaxValue;
            // All three blocks must outlive the native call. The using statements free them in
            // reverse order afterwards.
            using (WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO(fileName, Guid.Empty))
            using (UnmanagedPointer guidPtr = new UnmanagedPointer(
                Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))),
                AllocMethod.HGlobal))
            using (UnmanagedPointer wvtDataPtr = new UnmanagedPointer(
                Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA))),
                AllocMethod.HGlobal))
            {
                WINTRUST_DATA data = new WINTRUST_DATA(fileInfo);
                IntPtr pGuid = guidPtr;
                IntPtr pData = wvtDataPtr;

                // The native function takes pointers, so the GUID and the data structure are
                // copied into the unmanaged blocks first.
                Marshal.StructureToPtr(wintrust_action_generic_verify_v2, pGuid, true);
                Marshal.StructureToPtr(data, pData, true);
                result = WinVerifyTrust(IntPtr.Zero, pGuid, pData);
            }
            return result;
        }

        /// <summary>
        /// Performs the WinVerifyTrust call
        /// </summary>
        /// <param name="hWnd">a handle to the parent window; (IntPtr)(-1)
        /// indicates no UI</param>
        /// <param name="pgActionID">GUID of the action to perform</param>
        /// <param name="pWinTrustData">pointer to a WIN_TRUST_DATA struct</param>
        /// <returns>0 on success</returns>
        [DllImport("Wintrust.dll", PreserveSig = true, SetLastError = false)]
        private static extern uint WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWinTrustData);

        /// <summary>
        /// Performs a strong name signature verification using mscoree.dll
        /// </summary>
        /// <param name="wszFilePath">the assembly file to check</param>
        /// <param name="fForceVerification">whether to force verification for assemblies
        /// with signatures that can be verified without a strong name
        /// public key</param>
        /// <param name="pfWasVerified">a bool that indicates whether the assembly
        /// was verified</param>
        /// <returns>a bool that indicates whether the call worked or not</returns>
        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        private static extern bool StrongNameSignatureVerificationEx(
            string wszFilePath,
            bool fForceVerification,
            ref bool pfWasVerified);
    }
}
