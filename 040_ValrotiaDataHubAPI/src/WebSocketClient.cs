using System;
using System.Net;
using System.Net.Security;
using System.Net.WebSockets;
using System.Threading;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// The hub's data port over a WebSocket ("ws://host:port/", "wss://" when ConnectionOptions.IsSsl
    /// is set), one text message per send. State is one of ClientState.
    /// </summary>
    public class WebSocketClient : IGenericClient
    {
        public static class ClientState
        {
            public const int IDLE = 0;
            public const int CONNECTING = 1;
            public const int CONNECTED = 2;
            public const int CONNECT_FAILED = 3;
            public const int CLOSED = 4;
        }

        private ClientWebSocket Socket;
        private IWebProxy Proxy;
        private RemoteCertificateValidationCallback CertificateValidation;

        public int InputBufferSize { get; set; } = 65536;

        public int State { get; set; } = ClientState.IDLE;

        public void SetProxy(IWebProxy proxy)
        {
            Proxy = proxy;
        }

        /// <summary>
        /// The framework's WebSocket checks server certificates through ServicePointManager, so a
        /// function given here applies to the whole process while it is set.
        /// </summary>
        public void SetCertificateValidationFunction(RemoteCertificateValidationCallback function)
        {
            CertificateValidation = function;
        }

        public void Connect(ConnectionOptions options)
        {
            State = ClientState.CONNECTING;
            try
            {
                Socket = new ClientWebSocket();
                Socket.Options.Proxy = Proxy;
                if (options.ClientCertificate != null)
                {
                    Socket.Options.ClientCertificates.Add(options.ClientCertificate);
                }
                if (CertificateValidation != null)
                {
                    ServicePointManager.ServerCertificateValidationCallback = CertificateValidation;
                }
                Uri uri = new Uri((options.IsSsl ? "wss://" : "ws://") + options.Hostname + ":" + options.Port + "/");
                Socket.ConnectAsync(uri, CancellationToken.None).Wait();
                State = ClientState.CONNECTED;
            }
            catch
            {
                State = ClientState.CONNECT_FAILED;
                throw;
            }
        }

        public void SendSync(byte[] bytes, CancellationToken token)
        {
            Socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, token).Wait();
        }

        /// <summary>
        /// The next frame the server sent; empty once the server closed the socket.
        /// </summary>
        public byte[] ReceiveSync(CancellationToken token)
        {
            byte[] buffer = new byte[InputBufferSize];
            WebSocketReceiveResult result = Socket.ReceiveAsync(new ArraySegment<byte>(buffer), token).Result;
            if (result.MessageType == WebSocketMessageType.Close)
            {
                State = ClientState.CLOSED;
                return new byte[0];
            }
            Array.Resize(ref buffer, result.Count);
            return buffer;
        }

        public void Close()
        {
            State = ClientState.CLOSED;
            Socket?.Dispose();
        }

        public void Abort()
        {
            State = ClientState.CLOSED;
            Socket?.Abort();
        }
    }
}
