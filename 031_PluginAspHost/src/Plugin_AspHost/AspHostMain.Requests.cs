using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Plugin_AspHost
{
    public partial class AspHostMain
    {
        /// <summary>
        /// Serves a request that the web server hands over for a declared url:
        /// (dotnetasp socket ssl_ptr httparams queryparams funcname [func_args...]). The url's
        /// handler class is found (a class already loaded, a handler DLL, or a C# file compiled
        /// here, loaded again when the file changes) and a thread of that class is started with
        /// the request; without a handler the request is answered 404 here.
        /// </summary>
        public void ExecuteSubThreadCommand(string[] argv)
        {
            AspHostRequest request = new AspHostRequest();
            request.HttpParams = ExtractHttpArgs(argv[3]);
            request.QueryParams = ExtractQueryParams(argv[4]);
            request.SetRawSocket(new IntPtr(long.Parse(argv[1])), new IntPtr(long.Parse(argv[2])));

            Type handler = null;
            try
            {
                AspUrl url = Config.FindUrl(request.SafeHttpParams("REQUEST_URI") ?? argv[5]);
                if (url != null && url.Active)
                {
                    if (url.LoadedAssembly == null || (File.Exists(url.Filename) && File.GetLastWriteTimeUtc(url.Filename) != url.Filetime))
                    {
                        Assembly assembly = String.IsNullOrEmpty(url.Classname) ? null : SearchAssembly(url.Classname);
                        if (assembly == null && url.Filename.EndsWith(".cs", StringComparison.InvariantCultureIgnoreCase))
                            assembly = LoadCSharpFile(url.Filename);
                        else if (assembly == null)
                            assembly = Assembly.LoadFrom(url.Filename);
                        url.Filetime = File.Exists(url.Filename) ? File.GetLastWriteTimeUtc(url.Filename) : DateTime.MinValue;
                        url.LoadedAssembly = assembly;
                    }
                    request.UrlConfig = url;
                    handler = url.LoadedAssembly.GetType(url.SelectedClassname ?? "");
                }
            }
            catch (Exception e)
            {
                base.DataHubLog("AspHost: Could not load the handler for " + request.SafeHttpParams("REQUEST_URI") + ": " + e.Message);
            }

            if (handler == null || this.InstantiateThread(handler, request) == null)
            {
                request.Write(Encoding.UTF8.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Type: text/plain; charset=utf-8\r\n\r\nError: 404: No handler"));
                request.CloseStreams();
            }
        }
    }
}
