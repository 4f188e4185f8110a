using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace Historian.ZENVIVIO
{
    public static class DigitalSignature
    {
        /// <summary>
        /// NoInlining keeps each entry point as its own call, never folded into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Sign(string thumbprint, string data)
        {
            // Callers always get null here, whatever the thumbprint or data.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Sign(X509Certificate2Collection certCollection, string data)
        {
            return null;
        }

        /// <summary>
        /// The thumbprint defaults to empty; this method returns without doing anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VerifySignature(string data, string signature, string signingCertThumbprint = "")
        {
        }
    }
}
