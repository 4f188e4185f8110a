/*
 * Wraps a connected Socket in an OpenSSL TLS session and exposes it as a stream that can read and
 * write but not seek. The first constructor creates a client or server context, and Authenticate
 * must then be called once to create the session on the socket handle, run the handshake and
 * capture the peer certificate. The second constructor adopts an existing session pointer, so Read
 * and Write work at once and Authenticate refuses to run. Close and the finalizer both call
 * Cleanup, which frees the native session and context.
 */
namespace Plugin_AspHost
{
    using System;
    using System.IO;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using Valrotia;
    using Valrotia.DataHub;

    public class OpenSslStream : Stream
    {
        /// <summary>
        /// Native context; zero when the stream adopted an existing session.
        /// </summary>
        protected IntPtr m_ctx;
        /// <summary>
        /// Native session; stays zero until Authenticate succeeds, and Read and Write refuse to run
        /// while it is zero.
        /// </summary>
        protected IntPtr m_ssl = IntPtr.Zero;
        protected Socket m_socket;
        private static bool s_initialized;

        private bool m_isClient;
        private X509Certificate m_remoteCertificate;

        public bool IsClient
        {
            get { return m_isClient; }
        }

        public X509Certificate RemoteCertificate
        {
            get { return m_remoteCertificate; }
        }

        protected static void InitializeOpenSSL()
        {
            if (!s_initialized)
            {
                // currently nothing needs to be initialized
                s_initialized = true;
            }
        }

        /// <summary>
        /// Turns an OpenSSL error code into readable text using ERR_error_string.
        /// </summary>
        protected static string GetErrorString(ulong error)
        {
            StringBuilder output = new StringBuilder();
            API.ERR_error_string(error, output);
            return output.ToString();
        }

        public OpenSslStream(Socket socket, System.Security.Authentication.SslProtocols protocol, bool isClient)
        {
            InitializeOpenSSL();

            if (socket == null) throw new ArgumentNullException("socket");

            m_socket = socket;
            m_isClient = isClient;

            // get the appropriate version number
            IntPtr method = IntPtr.Zero;
            // The choice between client and server method decides whether Authenticate connects or
            // accepts.
            if (isClient) method = API.TLS_client_method();
            else          method = API.TLS_server_method();

            if (method == IntPtr.Zero) throw new ArgumentException("failed to find a suitable protocol", "protocol");

            // create the context for this connection
            m_ctx = API.SSL_CTX_new(method);
        }

        /// <summary>
        /// Takes an already set-up session, so no context is created and Cleanup frees only the
        /// session.
        /// </summary>
        public OpenSslStream(Socket socket, IntPtr sslPtr)
        {
            m_ssl = sslPtr;
            m_socket = socket;            
            m_ctx = IntPtr.Zero;
        }

        ~OpenSslStream()
        {
            Cleanup();
        }

        /// <summary>
        /// Zeroing each pointer after freeing it turns a second call, such as the finalizer after
        /// Close, into a no-op.
        /// </summary>
        private void Cleanup()
        {
            FreeSslPointer(m_ssl);
            m_ssl = IntPtr.Zero;

            if (m_ctx != IntPtr.Zero)
            {
                API.SSL_CTX_free(m_ctx);
                m_ctx = IntPtr.Zero;
            }
        }

        public static void FreeSslPointer(IntPtr sslPtr)
        {
            if (sslPtr != IntPtr.Zero) API.SSL_free(sslPtr);
        }

        /// <summary>
        /// Preconditions: no session yet, plus a socket and context. Any failure frees the native
        /// objects before the exception is rethrown.
        /// </summary>
        public void Authenticate()
        {
            if (m_ssl != IntPtr.Zero) throw new InvalidOperationException("m_ssl already initialized");
            if (m_socket == null) throw new ObjectDisposedException("m_socket cannot be null");
            if (m_ctx == IntPtr.Zero) throw new ObjectDisposedException("m_ctx cannot be null");

            try
            {
                int socketHandle = m_socket.Handle.ToInt32();
                if (socketHandle == -1) throw new ArgumentException("invalid socket handle");

                m_ssl = API.SSL_new(m_ctx);
                if (m_ssl == IntPtr.Zero) throw new NotSupportedException("m_ssl == zero");

                // With the no-close flag, freeing the BIO leaves the socket handle itself open.
                IntPtr bio = API.BIO_new_socket(socketHandle, 0); // BIO_NOCLOSE
                if (bio == IntPtr.Zero) throw new NotSupportedException("bio == zero");

                // One BIO serves both directions; it becomes owned by the session, which frees it
                // along with itself.
                API.SSL_set_bio(m_ssl, bio, bio);

                // ok let's authenticate the SSL stream
                if ((IsClient ? API.SSL_connect(m_ssl) : API.SSL_accept(m_ssl)) != 1)
                {
                    throw new AuthenticationException();
                }

                // check remote certificate
                IntPtr remoteCertPtr = API.SSL_get_peer_certificate(m_ssl);
                // Stays null when the peer sends no certificate.
                m_remoteCertificate = null;

                if (remoteCertPtr != IntPtr.Zero)
                {
                    // With a null output pointer, i2d_X509 only returns the length of the DER
                    // encoding.
                    int neededSize = API.i2d_X509(remoteCertPtr, IntPtr.Zero);
                    if (neededSize > 0)
                    {
                        IntPtr unmanagedPtr = Marshal.AllocHGlobal(neededSize);
                        IntPtr tmp = unmanagedPtr;
                        // A copy of the pointer is passed because i2d_X509 moves it past the
                        // written bytes; unmanagedPtr keeps the start of the buffer for copying
                        // and freeing.
                        API.i2d_X509(remoteCertPtr, ref tmp); // always returns new pointer

                        byte[] pemBytes = new byte[neededSize];
                        Marshal.Copy(unmanagedPtr, pemBytes, 0, neededSize);
                        Marshal.FreeHGlobal(unmanagedPtr);

                        m_remoteCertificate = new X509Certificate(pemBytes);
                    }

                    // Frees the peer certificate reference that SSL_get_peer_certificate returned.
                    API.X509_free(remoteCertPtr);
                }
            }
            catch (Exception ex)
            {
                Cleanup();
                throw ex;
            }            
        }

        public override void Close()
        {
            Cleanup();
            base.Close();
        }


        #region System.IO.Stream implementation
        
        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// Writes go straight to SSL_write, so this stream holds no buffered data to flush.
        /// </summary>
        public override void Flush()
        { }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The native read fills an array from its start, so when offset is nonzero a scratch array
        /// of count bytes is read into first.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            byte[] b = buffer;
            if (m_ssl == IntPtr.Zero) throw new ObjectDisposedException("m_ssl cannot be null");
            
            // we cannot pin the memory with the handles being out of sync...
            if (offset > 0) b = new byte[count];

            int readCount, error;

            // WANT_READ and WANT_WRITE mean the same call has to be repeated. Any other error ends
            // the loop and is thrown as an IOException.
            do
            {
                // try to read... if it was unsuccessful check whether there is data at all... 
                error = 0;
                // A positive result is the byte count; zero is returned unchanged, and only
                // negative results are looked up as errors.
                readCount = API.SSL_read(m_ssl, b, count);

                if (readCount < 0)
                {
                    error = API.SSL_get_error(m_ssl, readCount);
                }                               
            } while (error == (int)OpenSslErrors.SSL_ERROR_WANT_READ
                  || error == (int)OpenSslErrors.SSL_ERROR_WANT_WRITE);

            // Any error other than WANT_READ or WANT_WRITE becomes an IOException carrying the SSL
            // error code.
            if (readCount < 0) throw new IOException("SSL_read failed with SSL error " + error);

            // we now need to copy the data if we got any...
            if (readCount >= 0 && offset > 0)
                Array.Copy(b, 0, buffer, offset, count);

            return readCount;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Data at a nonzero offset is first copied into a new array starting at index 0, then
        /// written with the same retry loop that Read uses.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {            
            byte[] b = buffer;

            if (m_ssl == IntPtr.Zero) throw new ObjectDisposedException("m_ssl cannot be null");

            // we cannot pin the memory with the handles being out of sync...
            if (offset > 0)
            {
                b = new byte[count];
                Array.Copy(buffer, offset, b, 0, count);
            }
            
            int bytesWritten, error;

            do
            {
                // try to write... if it was unsuccessful check whether there is data at all... 
                error = 0;
                // A negative result is examined with SSL_get_error; WANT_READ or WANT_WRITE
                // repeats the same write.
                bytesWritten = API.SSL_write(m_ssl, b, count);
                if (bytesWritten < 0)
                {
                    error = API.SSL_get_error(m_ssl, bytesWritten);
                    if (DHCallbackBase.Errno() == 0)
                        API.WSAGetLastError();
                }
            }
            while (error == (int)OpenSslErrors.SSL_ERROR_WANT_READ
                || error == (int)OpenSslErrors.SSL_ERROR_WANT_WRITE);

            // Success returns nothing; a remaining negative result throws an IOException with the
            // SSL error code.
            if (bytesWritten < 0) throw new IOException("SSL_write failed with SSL error " + error);
        }
        #endregion
    }
}
