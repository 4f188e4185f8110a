// Stand-in for Nancy 1.x (Nancy.dll): the engine. It runs the before hooks, finds the route by
// method and path, makes a new module for the request, runs the route, turns its result into a
// response by content negotiation (JSON, or XML when the client asks for it), and runs the after
// hooks. An exception becomes a 500 answer that carries its message.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Nancy.Bootstrapper;
using Nancy.Responses.Negotiation;
using Nancy.TinyIoc;

namespace Nancy
{
    internal class Engine : INancyEngine
    {
        readonly TinyIoCContainer container;
        readonly IPipelines pipelines;
        readonly Dictionary<string, Type> routes = new Dictionary<string, Type>();

        public Engine(TinyIoCContainer container, IPipelines pipelines, IEnumerable<Type> modules)
        {
            this.container = container;
            this.pipelines = pipelines;
            foreach (Type type in modules) {
                foreach (Route route in ((NancyModule)container.Resolve(type)).Routes) {
                    routes[route.Method + " " + route.Path] = type;
                }
            }
        }

        public NancyContext HandleRequest(Request request)
        {
            NancyContext context = new NancyContext { Request = request };
            try
            {
                context.Response = pipelines.BeforeRequest.Invoke(context) ?? Invoke(context);
            }
            catch (Exception e)
            {
                context.Response = Response.Text(e.Message, "text/plain", HttpStatusCode.InternalServerError);
            }
            pipelines.AfterRequest.Invoke(context);
            return context;
        }

        Response Invoke(NancyContext context)
        {
            string key = context.Request.Method.ToUpperInvariant() + " " + Route.Normalize(context.Request.Path);
            Type type;
            if (!routes.TryGetValue(key, out type)) {
                return HttpStatusCode.NotFound;
            }
            NancyModule module = (NancyModule)container.Resolve(type);
            module.Context = context;
            Route route = module.Routes.First(r => r.Method + " " + r.Path == key);
            object result = route.Action(new DynamicDictionary(), CancellationToken.None).GetAwaiter().GetResult();
            return Negotiate(context, result);
        }

        static Response Negotiate(NancyContext context, object result)
        {
            if (result is Response) {
                return (Response)result;
            }
            if (result is HttpStatusCode) {
                return (HttpStatusCode)result;
            }
            if (result is string) {
                return (string)result;
            }
            if (result is Negotiator) {
                result = ((Negotiator)result).Model;
            }
            string accept = context.Request.Headers.Accept.ToLowerInvariant();
            int xml = accept.IndexOf("xml", StringComparison.Ordinal);
            int json = accept.IndexOf("json", StringComparison.Ordinal);
            if (result != null && xml >= 0 && (json < 0 || xml < json)) {
                return Response.Text(Serializers.ToXml(result), "application/xml");
            }
            return Response.Text(Serializers.ToJson(result), "application/json; charset=utf-8");
        }
    }
}
