/*
 * Maps HTTP routes under /config/scripting to calls on the injected ScriptingService, passing the
 * current Nancy request context with each argument. Request bodies are bound into Script or
 * ScriptingConfig models, and query-string values are read through Parameters.ValueOf, with each
 * value passed to Preconditions.IsNotNull before the service call. Whatever the service returns
 * becomes the response, except on the file-run route. All routes are registered once in the
 * constructor and share only the service instance.
 */
using System.ComponentModel.DataAnnotations;
using Nancy;
using Nancy.ModelBinding;
using Sharpility.Base;
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// A Nancy module for the resource, <see cref="ScriptingService" />.
    /// </summary>
    /// <seealso cref="Nancy.NancyModule" />
    public sealed class ScriptingModule : NancyModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptingModule"/> class with the
        /// specified <paramref name="service"/>.
        /// </summary>
        /// <param name="service">The service to use.</param>
        public ScriptingModule(ScriptingService service) : base("/config")
        {
            // The module's base path is prepended, so this route answers POST
            // /config/scripting/checksyntax.
            Post["/scripting/checksyntax"] = parameters =>
            {
                // Bind fills a Script from the request body, and the result is checked before the
                // service receives it.
                var script = this.Bind<Script>();
                Preconditions.IsNotNull(script,
                    "Required parameter: 'script' is missing at 'CheckSyntax'");

                return service.CheckSyntax(Context, script);
            };

            Get["/scripting"] = parameters =>
            {
                return service.GetConfiguration(Context);
            };

            Get["/scripting/runningScripts"] = parameters =>
            {
                return service.GetRunningScripts(Context);
            };

            Get["/scripting/script"] = parameters =>
            {
                // Reads the "scriptFile" query value, so GET
                // /config/scripting/script?scriptFile=a.js passes "a.js" to the service.
                dynamic scriptFile = Parameters.ValueOf<string>(parameters,
                    Context.Request, "scriptFile", ParameterType.Query);
                Preconditions.IsNotNull(scriptFile,
                    "Required parameter: 'scriptFile' is missing at 'GetScript'");

                return service.GetScript(Context, scriptFile);
            };

            Get["/scripting/symbols"] = parameters =>
            {
                dynamic pattern = Parameters.ValueOf<string>(parameters,
                    Context.Request, "pattern", ParameterType.Query);
                Preconditions.IsNotNull(pattern,
                    "Required parameter: 'pattern' is missing at 'GetSymbols'");

                return service.GetSymbols(Context, pattern);
            };

            Get["/scripting/templates"] = parameters =>
            {
                return service.GetTemplates(Context);
            };

            // Shares its path with the POST route below, and the HTTP verb decides which handler
            // runs: GET runs a named file, POST runs code from the body.
            Get["/scripting/run"] = parameters =>
            {
                dynamic scriptFile = Parameters.ValueOf<string>(parameters,
                    Context.Request, "scriptFile", ParameterType.Query);
                Preconditions.IsNotNull(scriptFile,
                    "Required parameter: 'scriptFile' is missing at 'RunScript'");

                service.RunScript(Context, scriptFile);
                // RunScript returns nothing, so the route builds an empty response with an XML
                // content type.
                return new Response { ContentType = "application/xml" };
            };

            // Runs the code carried in the bound Script body rather than a file named in the
            // query.
            Post["/scripting/run"] = parameters =>
            {
                var script = this.Bind<Script>();
                Preconditions.IsNotNull(script,
                    "Required parameter: 'script' is missing at 'RunScriptFragment'");

                return service.RunScriptFragment(Context, script);
            };

            // POST to /config/scripting sets the configuration that GET on the same path reads.
            Post["/scripting"] = parameters =>
            {
                var body = this.Bind<ScriptingConfig>();
                Preconditions.IsNotNull(body,
                    "Required parameter: 'body' is missing at 'SetConfiguration'");

                return service.SetConfiguration(Context, body);
            };

            Post["/scripting/script"] = parameters =>
            {
                var script = this.Bind<Script>();
                Preconditions.IsNotNull(script,
                    "Required parameter: 'script' is missing at 'SetScript'");

                return service.SetScript(Context, script);
            };

            Get["/scripting/stop"] = parameters =>
            {
                dynamic scriptFile = Parameters.ValueOf<string>(parameters,
                    Context.Request, "scriptFile", ParameterType.Query);
                Preconditions.IsNotNull(scriptFile,
                    "Required parameter: 'scriptFile' is missing at 'StopScript'");

                // Returns the service's nullable bool as the response body.
                return service.StopScript(Context, scriptFile);
            };
        }
    }
}
