using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Valrotia.Tests
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 for the tests' peers: every request gets Respond's answer.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly int Port;
        public Func<HttpListenerRequest, string> Respond;

        public LocalHttpServer(Func<HttpListenerRequest, string> respond)
        {
            Respond = respond;
            Port = MqttPeer.FreePort();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(Respond(context.Request));
                    context.Response.ContentType = "text/xml";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public void Dispose()
        {
            // Stop first: under Mono, Close alone leaves the serving thread waiting in GetContext.
            if (listener.IsListening)
                listener.Stop();
            listener.Close();
        }
    }
}
