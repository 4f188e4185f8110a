/*
 * Binds native OpenSSL 1.1 functions from the libcrypto and libssl libraries, plus the Winsock
 * last-error call, for use inside the assembly. The calls follow OpenSSL's usual order: create a
 * context from a TLS client or server method, make an SSL object from it, and attach a socket BIO.
 * Then run SSL_connect or SSL_accept, and read and write. When a call returns a non-positive
 * value, pass it to SSL_get_error and compare the result with OpenSslErrors.
 */
using System;
using System.Text;

using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System.Net.Security;
using System.Net.Sockets;
using System.Web;

namespace Plugin_AspHost
{
    internal static class API
    {
        /// <summary>
        /// libssl and libeay are both aliases of SSLDLLNAME, so they name the libssl library, not
        /// libcrypto.
        /// </summary>
        const string libssl = SSLDLLNAME;
        const string libeay = SSLDLLNAME;
        const string DLLNAME = "libcrypto-1_1";
        const string SSLDLLNAME = "libssl-1_1";
        #region Non-SSL Crypto calls

        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ERR_error_string(ulong e, StringBuilder buffer);
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr BIO_new_socket(int sock, int close_flag);
        /// <summary>
        /// With a zero buffer, i2d_X509 only returns the DER length of the certificate, so a caller
        /// can size a buffer before using the ref overload below, which writes the bytes and
        /// advances the pointer past them.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int i2d_X509(IntPtr x509, IntPtr buf);
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int i2d_X509(IntPtr x509, ref IntPtr buf);
        /// <summary>
        /// In OpenSSL 1.1, SSL_get_peer_certificate adds a reference to the certificate it returns,
        /// and that reference must be released here.
        /// </summary>
        [DllImport(DLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void X509_free(IntPtr x509);
        #endregion

        #region SSL Calls
        [DllImport(libssl, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr TLS_client_method();
        [DllImport(libssl, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr TLS_server_method();

        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SSL_CTX_new(IntPtr method);
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SSL_CTX_free(IntPtr ctx);
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SSL_free(IntPtr ssl);
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SSL_new(IntPtr ctx);
        /// <summary>
        /// The same BIO from BIO_new_socket may be passed as both the read and write side; the SSL
        /// object then owns it and frees it in SSL_free.
        /// </summary>
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SSL_set_bio(IntPtr ssl, IntPtr rbio, IntPtr wbio);
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SSL_connect(IntPtr ssl);
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SSL_accept(IntPtr ssl);
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SSL_get_peer_certificate(IntPtr ssl);
        /// <summary>
        /// A positive result is the number of bytes read; a zero or negative result should go to
        /// SSL_get_error to tell a retryable WANT_READ or WANT_WRITE from a failure.
        /// </summary>
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SSL_read(IntPtr ssl, byte[] buf, int num);
        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SSL_get_error(IntPtr ssl, int ret_code);

        [DllImport(SSLDLLNAME, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SSL_write(IntPtr ssl, byte[] buf, int len);
        [DllImport("ws2_32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int WSAGetLastError();
        #endregion

    }

    /// <summary>
    /// Values match OpenSSL's SSL_get_error codes; both mean the call should be retried once the
    /// socket can read or write.
    /// </summary>
    public enum OpenSslErrors : int
    {
        SSL_ERROR_WANT_READ = 2,
        SSL_ERROR_WANT_WRITE = 3
    }






}
