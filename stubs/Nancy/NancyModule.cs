// Stand-in for Nancy 1.x (Nancy.dll): the module base class with its route builders.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Nancy
{
    /// <summary>
    /// A module declares its routes in its constructor: Get["/path"] = parameters => ...; the full
    /// path of a route is the module path followed by the route path. A new module is made for
    /// each request, so Context belongs to that request.
    /// </summary>
    public abstract class NancyModule
    {
        internal readonly List<Route> Routes = new List<Route>();

        protected NancyModule() : this(string.Empty)
        {
        }

        protected NancyModule(string modulePath)
        {
            ModulePath = modulePath ?? string.Empty;
            Get = new RouteBuilder("GET", this);
            Post = new RouteBuilder("POST", this);
            Delete = new RouteBuilder("DELETE", this);
        }

        public string ModulePath { get; private set; }

        public RouteBuilder Get { get; private set; }

        public RouteBuilder Post { get; private set; }

        public RouteBuilder Delete { get; private set; }

        public NancyContext Context { get; set; }

        public Request Request
        {
            get { return Context?.Request; }
        }

        public class RouteBuilder
        {
            readonly string method;
            readonly NancyModule module;

            public RouteBuilder(string method, NancyModule module)
            {
                this.method = method;
                this.module = module;
            }

            public Func<dynamic, dynamic> this[string path]
            {
                set { module.Routes.Add(new Route(method, module.ModulePath + path, (p, token) => Task.FromResult<dynamic>(value(p)))); }
            }

            public Func<dynamic, CancellationToken, Task<dynamic>> this[string path, bool runAsync]
            {
                set { module.Routes.Add(new Route(method, module.ModulePath + path, value)); }
            }
        }
    }

    internal class Route
    {
        public readonly string Method;
        public readonly string Path;
        public readonly Func<dynamic, CancellationToken, Task<dynamic>> Action;

        public Route(string method, string path, Func<dynamic, CancellationToken, Task<dynamic>> action)
        {
            Method = method;
            Path = Normalize(path);
            Action = action;
        }

        /// <summary>
        /// Paths compare without case and without a trailing slash.
        /// </summary>
        public static string Normalize(string path)
        {
            path = "/" + (path ?? string.Empty).Trim('/');
            return path.ToLowerInvariant();
        }
    }
}

namespace Nancy.Routing
{
    /// <summary>
    /// Nancy's routing namespace, imported by the modules with no member called.
    /// </summary>
    internal static class RoutingNamespace
    {
    }
}

namespace Nancy.Extensions
{
    /// <summary>
    /// Nancy's extension methods namespace, imported with no member called.
    /// </summary>
    internal static class ExtensionsNamespace
    {
    }
}

namespace Nancy.Diagnostics
{
    /// <summary>
    /// Nancy's diagnostics namespace, imported with no member called.
    /// </summary>
    internal static class DiagnosticsNamespace
    {
    }
}
