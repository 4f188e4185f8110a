using System.Threading.Tasks;
using Valrotia.NancyApi.Model;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IScriptingApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Checks the syntax of a script
        /// </summary>
        /// <param name="script">The script's content</param>
        /// <returns>string</returns>
        string CheckSyntax(Script script);

        /// <summary>
        /// Checks the syntax of a script
        /// </summary>
        /// <param name="script">The script's content</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> CheckSyntaxWithHttpInfo(Script script);
        /// <summary>
        /// Gets the scripting configuration
        /// </summary>
        /// <returns>ScriptingConfig</returns>
        ScriptingConfig GetConfiguration();

        /// <summary>
        /// Gets the scripting configuration
        /// </summary>
        /// <returns>ApiResponse of ScriptingConfig</returns>
        ApiResponse<ScriptingConfig> GetConfigurationWithHttpInfo();
        /// <summary>
        /// Gets the list of running scripts
        /// </summary>
        /// <returns>RunningScriptList</returns>
        RunningScriptList GetRunningScripts();

        /// <summary>
        /// Gets the list of running scripts
        /// </summary>
        /// <returns>ApiResponse of RunningScriptList</returns>
        ApiResponse<RunningScriptList> GetRunningScriptsWithHttpInfo();
        /// <summary>
        /// Gets a script's definition
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>Script</returns>
        Script GetScript(string scriptFile);

        /// <summary>
        /// Gets a script's definition
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>ApiResponse of Script</returns>
        ApiResponse<Script> GetScriptWithHttpInfo(string scriptFile);
        /// <summary>
        /// Gets all scripting symbols
        /// </summary>
        /// <param name="pattern">A pattern used to filter the symbols</param>
        /// <returns>SymbolList</returns>
        SymbolList GetSymbols(string pattern);

        /// <summary>
        /// Gets all scripting symbols
        /// </summary>
        /// <param name="pattern">A pattern used to filter the symbols</param>
        /// <returns>ApiResponse of SymbolList</returns>
        ApiResponse<SymbolList> GetSymbolsWithHttpInfo(string pattern);
        /// <summary>
        /// Gets a list of script templates
        /// </summary>
        /// <returns>TemplateList</returns>
        TemplateList GetTemplates();

        /// <summary>
        /// Gets a list of script templates
        /// </summary>
        /// <returns>ApiResponse of TemplateList</returns>
        ApiResponse<TemplateList> GetTemplatesWithHttpInfo();
        /// <summary>
        /// Runs a script
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns></returns>
        void RunScript(string scriptFile);

        /// <summary>
        /// Runs a script
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> RunScriptWithHttpInfo(string scriptFile);
        /// <summary>
        /// Runs a script directly
        /// </summary>
        /// <param name="script">The script's content</param>
        /// <returns>string</returns>
        string RunScriptFragment(Script script);

        /// <summary>
        /// Runs a script directly
        /// </summary>
        /// <param name="script">The script's content</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> RunScriptFragmentWithHttpInfo(Script script);
        /// <summary>
        /// Sets the scripting configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        ApiResponse SetConfiguration(ScriptingConfig body);

        /// <summary>
        /// Sets the scripting configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetConfigurationWithHttpInfo(ScriptingConfig body);
        /// <summary>
        /// Updates a script's definition
        /// </summary>
        /// <param name="script">The script and its contents</param>
        /// <returns></returns>
        ApiResponse SetScript(Script script);

        /// <summary>
        /// Updates a script's definition
        /// </summary>
        /// <param name="script">The script and its contents</param>
        /// <returns>ApiResponse of ApiResponse</returns>
        ApiResponse<ApiResponse> SetScriptWithHttpInfo(Script script);
        /// <summary>
        /// Stops a script
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>bool?</returns>
        bool? StopScript(string scriptFile);

        /// <summary>
        /// Stops a script
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>ApiResponse of bool?</returns>
        ApiResponse<bool?> StopScriptWithHttpInfo(string scriptFile);
        #endregion Synchronous Operations
        #region Asynchronous Operations
        /// <summary>
        /// Checks the syntax of a script
        /// </summary>
        /// <param name="script">The script's content</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> CheckSyntaxAsync(Script script);

        /// <summary>
        /// Checks the syntax of a script
        /// </summary>
        /// <param name="script">The script's content</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> CheckSyntaxAsyncWithHttpInfo(Script script);
        /// <summary>
        /// Gets the scripting configuration
        /// </summary>
        /// <returns>Task of ScriptingConfig</returns>
        System.Threading.Tasks.Task<ScriptingConfig> GetConfigurationAsync();

        /// <summary>
        /// Gets the scripting configuration
        /// </summary>
        /// <returns>Task of ApiResponse (ScriptingConfig)</returns>
        System.Threading.Tasks.Task<ApiResponse<ScriptingConfig>> GetConfigurationAsyncWithHttpInfo();
        /// <summary>
        /// Gets the list of running scripts
        /// </summary>
        /// <returns>Task of RunningScriptList</returns>
        System.Threading.Tasks.Task<RunningScriptList> GetRunningScriptsAsync();

        /// <summary>
        /// Gets the list of running scripts
        /// </summary>
        /// <returns>Task of ApiResponse (RunningScriptList)</returns>
        System.Threading.Tasks.Task<ApiResponse<RunningScriptList>> GetRunningScriptsAsyncWithHttpInfo();
        /// <summary>
        /// Gets a script's definition
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>Task of Script</returns>
        System.Threading.Tasks.Task<Script> GetScriptAsync(string scriptFile);

        /// <summary>
        /// Gets a script's definition
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>Task of ApiResponse (Script)</returns>
        System.Threading.Tasks.Task<ApiResponse<Script>> GetScriptAsyncWithHttpInfo(string scriptFile);
        /// <summary>
        /// Gets all scripting symbols
        /// </summary>
        /// <param name="pattern">A pattern used to filter the symbols</param>
        /// <returns>Task of SymbolList</returns>
        System.Threading.Tasks.Task<SymbolList> GetSymbolsAsync(string pattern);

        /// <summary>
        /// Gets all scripting symbols
        /// </summary>
        /// <param name="pattern">A pattern used to filter the symbols</param>
        /// <returns>Task of ApiResponse (SymbolList)</returns>
        System.Threading.Tasks.Task<ApiResponse<SymbolList>> GetSymbolsAsyncWithHttpInfo(string pattern);
        /// <summary>
        /// Gets a list of script templates
        /// </summary>
        /// <returns>Task of TemplateList</returns>
        System.Threading.Tasks.Task<TemplateList> GetTemplatesAsync();

        /// <summary>
        /// Gets a list of script templates
        /// </summary>
        /// <returns>Task of ApiResponse (TemplateList)</returns>
        System.Threading.Tasks.Task<ApiResponse<TemplateList>> GetTemplatesAsyncWithHttpInfo();
        /// <summary>
        /// Runs a script
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task RunScriptAsync(string scriptFile);

        /// <summary>
        /// Runs a script
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> RunScriptAsyncWithHttpInfo(string scriptFile);
        /// <summary>
        /// Runs a script directly
        /// </summary>
        /// <param name="script">The script's content</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> RunScriptFragmentAsync(Script script);

        /// <summary>
        /// Runs a script directly
        /// </summary>
        /// <param name="script">The script's content</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> RunScriptFragmentAsyncWithHttpInfo(Script script);
        /// <summary>
        /// Sets the scripting configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetConfigurationAsync(ScriptingConfig body);

        /// <summary>
        /// Sets the scripting configuration
        /// </summary>
        /// <param name="body"></param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetConfigurationAsyncWithHttpInfo(ScriptingConfig body);
        /// <summary>
        /// Updates a script's definition
        /// </summary>
        /// <param name="script">The script and its contents</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse> SetScriptAsync(Script script);

        /// <summary>
        /// Updates a script's definition
        /// </summary>
        /// <param name="script">The script and its contents</param>
        /// <returns>Task of ApiResponse (ApiResponse)</returns>
        System.Threading.Tasks.Task<ApiResponse<ApiResponse>> SetScriptAsyncWithHttpInfo(Script script);
        /// <summary>
        /// Stops a script
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>Task of bool?</returns>
        System.Threading.Tasks.Task<bool?> StopScriptAsync(string scriptFile);

        /// <summary>
        /// Stops a script
        /// </summary>
        /// <param name="scriptFile">The script's name</param>
        /// <returns>Task of ApiResponse (bool?)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool?>> StopScriptAsyncWithHttpInfo(string scriptFile);
        #endregion Asynchronous Operations
    }
}
