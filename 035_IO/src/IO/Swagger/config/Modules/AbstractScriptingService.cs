using Nancy;
using IO.Swagger.config.Models;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// A skeletal implementation of the <see cref="ScriptingService" /> interface.
    /// </summary>
    /// <seealso cref="IO.Swagger.config.Modules.ScriptingService" />
    public abstract class AbstractScriptingService : ScriptingService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractScriptingService"/> class.
        /// </summary>
        protected AbstractScriptingService()
        {
        }

        /// <summary>
        /// Called when CheckSyntax api is invoked.
        /// </summary>
        /// <param name="script">The script to check.</param>
        /// <returns>
        /// The error message if script contains errors, null otherwise.
        /// </returns>
        protected abstract string CheckSyntax(Script script);

        /// <inheritdoc cref="ScriptingService.CheckSyntax(NancyContext, Script)" />
        public virtual string CheckSyntax(NancyContext context, Script script)
        {
            // The one-argument call binds to the protected abstract overload, not back to this
            // method, so the context is dropped here. An implementation that needs the request
            // should override this public overload instead.
            return CheckSyntax(script);
        }

        /// <summary>
        /// Called when GetConfiguration api is invoked.
        /// </summary>
        /// <returns>
        /// the scripting configuration
        /// </returns>
        protected abstract ScriptingConfig GetConfiguration();

        /// <inheritdoc cref="ScriptingService.GetConfiguration(NancyContext)" />
        public virtual ScriptingConfig GetConfiguration(NancyContext context)
        {
            // Every operation follows this pattern: the public overload satisfies ScriptingService
            // and forwards without the context, so subclasses implement only the context-free
            // abstract members.
            return GetConfiguration();
        }

        /// <summary>
        /// Called when GetRunningScripts api is invoked.
        /// </summary>
        /// <returns>
        /// the list of the running scripts
        /// </returns>
        protected abstract RunningScriptList GetRunningScripts();

        /// <inheritdoc cref="ScriptingService.GetRunningScripts(NancyContext)" />
        public virtual RunningScriptList GetRunningScripts(NancyContext context)
        {
            return GetRunningScripts();
        }

        /// <summary>
        /// Called when GetScript api is invoked.
        /// </summary>
        /// <param name="scriptFile">The script file name.</param>
        /// <returns>
        /// the script
        /// </returns>
        protected abstract Script GetScript(string scriptFile);

        /// <inheritdoc cref="ScriptingService.GetScript(NancyContext, string)" />
        public virtual Script GetScript(NancyContext context, string scriptFile)
        {
            // scriptFile arrives exactly as it appeared in the query string, with only a null
            // check in the module, so any rule on names or paths has to live in the
            // implementation.
            return GetScript(scriptFile);
        }

        /// <summary>
        /// Called when GetSymbols api is invoked.
        /// </summary>
        /// <param name="pattern">The search pattern.</param>
        /// <returns>
        /// the list of symbols
        /// </returns>
        protected abstract SymbolList GetSymbols(string pattern);

        /// <inheritdoc cref="ScriptingService.GetSymbols(NancyContext, string)" />
        public virtual SymbolList GetSymbols(NancyContext context, string pattern)
        {
            return GetSymbols(pattern);
        }

        /// <summary>
        /// Called when GetTemplates api is invoked.
        /// </summary>
        /// <returns>
        /// the script / filter templates
        /// </returns>
        protected abstract TemplateList GetTemplates();

        /// <inheritdoc cref="ScriptingService.GetTemplates(NancyContext)" />
        public virtual TemplateList GetTemplates(NancyContext context)
        {
            return GetTemplates();
        }

        /// <summary>
        /// Called when RunScript api is invoked.
        /// </summary>
        /// <param name="scriptFile">The script file name.</param>
        protected abstract void RunScript(string scriptFile);

        /// <inheritdoc cref="ScriptingService.RunScript(NancyContext, string)" />
        public virtual void RunScript(NancyContext context, string scriptFile)
        {
            // No result flows back from here, so the module answers this call with an empty
            // response of its own.
            RunScript(scriptFile);
        }

        /// <summary>
        /// Called when RunScriptFragment api is invoked.
        /// </summary>
        /// <param name="script">The script code fragment.</param>
        /// <returns>
        /// The script execution standard output.
        /// </returns>
        protected abstract string RunScriptFragment(Script script);

        /// <inheritdoc cref="ScriptingService.RunScriptFragment(NancyContext, Script)" />
        public virtual string RunScriptFragment(NancyContext context, Script script)
        {
            return RunScriptFragment(script);
        }

        /// <summary>
        /// Called when SetConfiguration api is invoked.
        /// </summary>
        /// <param name="body">The new configuration to set.</param>
        /// <returns>
        /// a http response
        /// </returns>
        protected abstract ApiResponse SetConfiguration(ScriptingConfig body);

        /// <inheritdoc cref="ScriptingService.SetConfiguration(NancyContext, ScriptingConfig)" />
        public virtual ApiResponse SetConfiguration(NancyContext context, ScriptingConfig body)
        {
            // The ApiResponse built by the implementation is returned as is; this layer adds no
            // status of its own.
            return SetConfiguration(body);
        }

        /// <summary>
        /// Called when SetScript api is invoked.
        /// </summary>
        /// <param name="script">The script object.</param>
        /// <returns>
        /// a http response
        /// </returns>
        protected abstract ApiResponse SetScript(Script script);

        /// <inheritdoc cref="ScriptingService.SetScript(NancyContext, Script)" />
        public virtual ApiResponse SetScript(NancyContext context, Script script)
        {
            return SetScript(script);
        }

        /// <summary>
        /// Called when StopScript api is invoked.
        /// </summary>
        /// <param name="scriptFile">The script file name.</param>
        /// <returns>
        /// boolean flag to indicate whether the script stop has been initiated successfully
        /// </returns>
        protected abstract bool? StopScript(string scriptFile);

        /// <inheritdoc cref="ScriptingService.StopScript(NancyContext, string)" />
        public virtual bool? StopScript(NancyContext context, string scriptFile)
        {
            // The nullable result passes through unchanged, so null reaches the module as a third
            // outcome besides true and false.
            return StopScript(scriptFile);
        }
    }
}
