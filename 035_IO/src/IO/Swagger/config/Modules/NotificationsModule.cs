/*
 * Exposes notification configuration over HTTP under the "/config" base path. Each of four routes
 * reads its input from the request body or query string, checks it for null, and passes it with
 * the current NancyContext to the injected service. AbstractNotificationsService adapts that
 * context-taking service contract to simpler protected abstract methods, so an implementer
 * overrides only the context-free versions, and the public overloads drop the context.
 */
using IO.Swagger.config.Models;
using Nancy;
using Nancy.ModelBinding;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// Notifications API
    /// </summary>
    public sealed class NotificationsModule : NancyModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationsModule" />
        /// </summary>
        public NotificationsModule(NotificationsService service) : base("/config")
        {
            // Full path is POST /config/notifications/executeScript, and the request body is bound
            // into ScriptParameters.
            Post["/notifications/executeScript"] = parameters =>
            {
                var scriptParameters = this.Bind<ScriptParameters>();
                // The null check comes before the service call, and its message names both the
                // parameter and the operation.
                Sharpility.Base.Preconditions.IsNotNull(scriptParameters, "Required parameter: 'scriptParameters' is missing at 'ExecuteScript'");
                {
                    return service.ExecuteScript(Context, scriptParameters);
                }
            };
            // GET /config/notifications takes no input and returns whatever configuration the
            // service yields.
            Get["/notifications"] = parameters =>
            {
                {
                    return service.GetConfiguration(Context);
                }
            };
            Get["/notifications/isTemplateCreated"] = parameters =>
            {
                // templateName is read from the query string, as in ?templateName=welcome, not
                // from the route or the body.
                var templateName = Utils.Parameters.ValueOf<string>(parameters, Context.Request, "templateName", Utils.ParameterType.Query);
                Sharpility.Base.Preconditions.IsNotNull(templateName, "Required parameter: 'templateName' is missing at 'IsTemplateCreated'");
                {
                    return service.IsTemplateCreated(Context, templateName);
                }
            };
            Post["/notifications"] = parameters =>
            {
                // Uses the same path as the GET route and differs only by method; the request body
                // is bound to a NotificationConfiguration.
                var body = this.Bind<NotificationConfiguration>();
                Sharpility.Base.Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");
                {
                    return service.SetConfiguration(Context, body);
                }
            };
        }
    }

    /// <summary>
    /// Notifications API
    /// </summary>
    public abstract class AbstractNotificationsService : NotificationsService
    {
        /// <summary>
        /// Implementers override these context-free members, and the public overloads below forward
        /// to them.
        /// </summary>
        protected abstract System.Nullable<bool> IsTemplateCreated(string templateName);
        protected abstract IO.Swagger.config.Models.ApiResponse ExecuteScript(IO.Swagger.config.Models.ScriptParameters scriptParameters);
        protected abstract IO.Swagger.config.Models.NotificationConfiguration GetConfiguration();
        protected abstract IO.Swagger.config.Models.ApiResponse SetConfiguration(IO.Swagger.config.Models.NotificationConfiguration body);

        /// <summary>
        /// The NancyContext argument is not used and only templateName is passed on; the three
        /// methods below follow the same pattern.
        /// </summary>
        public virtual System.Nullable<bool> IsTemplateCreated(NancyContext context, string templateName)
        {
            return IsTemplateCreated(templateName);
        }

        public virtual IO.Swagger.config.Models.ApiResponse ExecuteScript(NancyContext context, IO.Swagger.config.Models.ScriptParameters scriptParameters)
        {
            return ExecuteScript(scriptParameters);
        }

        public virtual IO.Swagger.config.Models.NotificationConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        public virtual IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.NotificationConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
