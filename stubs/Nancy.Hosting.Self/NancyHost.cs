// Stand-in for Nancy.Hosting.Self 1.x: serves a Nancy application over HttpListener at the given
// base addresses, one request at a time per worker of the thread pool.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Nancy.Bootstrapper;

namespace Nancy.Hosting.Self
{
    public class NancyHost : IDisposable
    {
        readonly INancyBootstrapper bootstrapper;
        readonly Uri[] baseUris;
        HttpListener listener;
        INancyEngine engine;

        public NancyHost(INancyBootstrapper bootstrapper, params Uri[] baseUris)
        {
            this.bootstrapper = bootstrapper;
            this.baseUris = baseUris;
        }

        public void Start()
        {
            bootstrapper.Initialise();
            engine = bootstrapper.GetEngine();
            listener = new HttpListener();
            foreach (Uri uri in baseUris) {
                listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Path).TrimEnd('/') + "/");
            }
            listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "NancyHost" }.Start();
        }

        void Listen()
        {
            HttpListener current = listener;
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Process(context));
            }
        }

        void Process(HttpListenerContext http)
        {
            try
            {
                HttpListenerRequest req = http.Request;
                Url url = new Url {
                    Scheme = req.Url.Scheme,
                    HostName = req.Url.Host,
                    Port = req.Url.Port,
                    Path = Uri.UnescapeDataString(req.Url.AbsolutePath),
                    Query = req.Url.Query
                };
                Dictionary<string, IEnumerable<string>> headers = req.Headers.AllKeys
                    .ToDictionary(k => k, k => (IEnumerable<string>)req.Headers.GetValues(k), StringComparer.OrdinalIgnoreCase);
                Request request = new Request(req.HttpMethod, url, req.InputStream, headers, req.RemoteEndPoint?.Address.ToString());
                Response response = engine.HandleRequest(request).Response;
                http.Response.StatusCode = (int)response.StatusCode;
                http.Response.ContentType = response.ContentType;
                foreach (KeyValuePair<string, string> header in response.Headers) {
                    http.Response.Headers[header.Key] = header.Value;
                }
                response.Contents(http.Response.OutputStream);
            }
            catch (Exception)
            {
                http.Response.StatusCode = 500;
            }
            finally
            {
                http.Response.Close();
            }
        }

        public void Stop()
        {
            if (listener != null) {
                listener.Close();
                listener = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
