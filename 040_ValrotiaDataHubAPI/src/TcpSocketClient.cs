using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The hub's data port over a TCP socket, with TLS when ConnectionOptions.IsSsl is set.
    /// State is 1 while connected, else 0.
    /// </summary>
    public class TcpSocketClient : IGenericClient
    {
        private TcpClient Socket;
        private Stream Stream;

        public int InputBufferSize { get; set; } = 65536;

        public int State { get; set; }

        public void SetProxy(IWebProxy proxy)
        {
        }

        public void Connect(ConnectionOptions options)
        {
            Socket = new TcpClient();
            Socket.Connect(options.Hostname, options.Port);
            Stream = Socket.GetStream();
            if (options.IsSsl)
            {
                SslStream ssl = new SslStream(Stream, false, (sender, certificate, chain, errors) =>
                    errors == SslPolicyErrors.None || options.AcceptInvalidCertificates);
                X509CertificateCollection certificates = new X509CertificateCollection();
                if (options.ClientCertificate != null)
                {
                    certificates.Add(options.ClientCertificate);
                }
                ssl.AuthenticateAsClient(options.Hostname, certificates, System.Security.Authentication.SslProtocols.Tls12, false);
                Stream = ssl;
            }
            State = 1;
        }

        public void SendSync(byte[] bytes, CancellationToken token)
        {
            Stream.Write(bytes, 0, bytes.Length);
            Stream.Flush();
        }

        /// <summary>
        /// The next block the server sent; empty once the server closed the connection.
        /// </summary>
        public byte[] ReceiveSync(CancellationToken token)
        {
            byte[] buffer = new byte[InputBufferSize];
            int count = Stream.Read(buffer, 0, buffer.Length);
            if (count == 0)
            {
                State = 0;
            }
            Array.Resize(ref buffer, count);
            return buffer;
        }

        public void Close()
        {
            State = 0;
            Stream?.Close();
            Socket?.Close();
        }

        public void Abort()
        {
            Close();
        }
    }
}
