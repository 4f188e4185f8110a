/*
 * Serves the web-view configuration at /config/webview: GET returns what the injected
 * WebViewService provides, and POST binds the request into a WebViewConfiguration and hands it to
 * the service. AbstractWebViewService maps each public context-taking method to a protected
 * context-free one, so subclasses override the virtual overload only when they need the request.
 */
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;

namespace IO.Swagger.config.Modules
{
    public sealed class WebViewModule : NancyModule
    {
        public WebViewModule(WebViewService service) : base("/config")
        {
            Get["/webview"] = parameters =>
            {
                return service.GetConfiguration(Context);
            };

            Post["/webview"] = parameters =>
            {
                var body = this.Bind<Models.WebViewConfiguration>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
                return service.SetConfiguration(Context, body);
            };
        }
    }

    public abstract class AbstractWebViewService : WebViewService
    {
        protected abstract Models.WebViewConfiguration GetConfiguration();
        public virtual Models.WebViewConfiguration GetConfiguration(NancyContext context) { return GetConfiguration(); }
        protected abstract Models.ApiResponse SetConfiguration(Models.WebViewConfiguration body);
        public virtual Models.ApiResponse SetConfiguration(NancyContext context, Models.WebViewConfiguration body) { return SetConfiguration(body); }
    }
}
