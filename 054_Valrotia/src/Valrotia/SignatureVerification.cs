/*
 * Loads a plugin assembly from a file path only when the file carries a valid Authenticode
 * signature whose certificate has the public key stored in this class. Verification combines a
 * WinVerifyTrust check of the signature and chain with a case-insensitive comparison of the
 * certificate's public key hex string. A file that fails either check makes Load return null
 * rather than throw.
 */
namespace Valrotia
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;

    public static class SignatureVerification
    {
        private static string ValrotiaPK = "00240000048000009400000006020000002400005253413100040000010001009FBB074E23B35DD39A88E4213806A4FA5F7F7DB9284CAD69EF56297D96CDCBE1E56D14FC4D7D53A42EE8FD45D2F26FFCB7BB5B51815483AF9B93916F7729D7D9C17C590420231278168A049DB4BFC31A8C772BBC7114AE567FCCBE811F7F4DEE138F093D96B6427F8A553816513B51E6D6BA3AD7D116ED090C8CA7FC082AB9E0";

        private static bool IsValrotiaSignature(string filename)
        {
            bool flag = false;
            try
            {
                // CreateFromSignedFile throws for an unsigned file, and the empty catch turns that
                // into false.
                X509Certificate c = X509Certificate.CreateFromSignedFile(filename);
                if (VerifyFileSignature(filename) && c.GetPublicKeyString().Equals(ValrotiaPK, StringComparison.InvariantCultureIgnoreCase))
                {
                    flag = true;
                }
            }
            catch
            {
            }
            return flag;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WINTRUST_DATA pWVTData);

        /// <summary>
        /// Checks the file's embedded signature and its certificate chain without any UI and
        /// without a revocation check.
        /// </summary>
        private static bool VerifyFileSignature(string filename)
        {
            using (WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO(filename, Guid.Empty))
            {
                WINTRUST_DATA data = new WINTRUST_DATA(fileInfo) { fdwRevocationChecks = 0, dwProvFlags = 0 };
                try
                {
                    // WinVerifyTrust returns zero only when the signature verifies; any other code
                    // gives false.
                    return WinVerifyTrust(IntPtr.Zero, new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE"), ref data) == 0;
                }
                finally
                {
                    // The trust data is disposed in finally and the file info by the using block,
                    // so both are released even if the call throws.
                    data.Dispose();
                }
            }
        }

        public static Assembly Load(string filename)
        {
            Assembly assembly = null;
            if (IsValrotiaSignature(filename))
            {
                assembly = LoadWithoutVerification(filename);
            }
            return assembly;
        }

        public static Assembly LoadWithoutVerification(string filename)
        {
            Assembly assembly = null;
            // LoadFile loads from the exact path given, with no signature check of its own.
            assembly = Assembly.LoadFile(filename);
            return assembly;
        }
    }
}
