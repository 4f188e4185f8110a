using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The scripting configuration, the scripts and their syntax check, running scripts and script fragments, symbols and templates (config/scripting).
    /// </summary>
    public class ScriptingApi : ConfigurationApi<ScriptingConfig>, IScriptingApi
    {
        public ScriptingApi() : this((Configuration)null)
        {
        }

        public ScriptingApi(string basePath) : base("scripting", basePath)
        {
        }

        public ScriptingApi(Configuration configuration) : base("scripting", configuration)
        {
        }

        public string CheckSyntax(Script script)
        {
            return CheckSyntaxWithHttpInfo(script).Data;
        }

        public ApiResponse<string> CheckSyntaxWithHttpInfo(Script script)
        {
            return Call<string>("CheckSyntax", Method.POST, "scripting/checksyntax", script);
        }

        public async Task<string> CheckSyntaxAsync(Script script)
        {
            return (await CheckSyntaxAsyncWithHttpInfo(script)).Data;
        }

        public Task<ApiResponse<string>> CheckSyntaxAsyncWithHttpInfo(Script script)
        {
            return CallAsync<string>("CheckSyntax", Method.POST, "scripting/checksyntax", script);
        }

        public RunningScriptList GetRunningScripts()
        {
            return GetRunningScriptsWithHttpInfo().Data;
        }

        public ApiResponse<RunningScriptList> GetRunningScriptsWithHttpInfo()
        {
            return Call<RunningScriptList>("GetRunningScripts", Method.GET, "scripting/runningScripts");
        }

        public async Task<RunningScriptList> GetRunningScriptsAsync()
        {
            return (await GetRunningScriptsAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<RunningScriptList>> GetRunningScriptsAsyncWithHttpInfo()
        {
            return CallAsync<RunningScriptList>("GetRunningScripts", Method.GET, "scripting/runningScripts");
        }

        public Script GetScript(string scriptFile)
        {
            return GetScriptWithHttpInfo(scriptFile).Data;
        }

        public ApiResponse<Script> GetScriptWithHttpInfo(string scriptFile)
        {
            return Call<Script>("GetScript", Method.GET, "scripting/script", null, Query("scriptFile", scriptFile));
        }

        public async Task<Script> GetScriptAsync(string scriptFile)
        {
            return (await GetScriptAsyncWithHttpInfo(scriptFile)).Data;
        }

        public Task<ApiResponse<Script>> GetScriptAsyncWithHttpInfo(string scriptFile)
        {
            return CallAsync<Script>("GetScript", Method.GET, "scripting/script", null, Query("scriptFile", scriptFile));
        }

        public SymbolList GetSymbols(string pattern)
        {
            return GetSymbolsWithHttpInfo(pattern).Data;
        }

        public ApiResponse<SymbolList> GetSymbolsWithHttpInfo(string pattern)
        {
            return Call<SymbolList>("GetSymbols", Method.GET, "scripting/symbols", null, Query("pattern", pattern));
        }

        public async Task<SymbolList> GetSymbolsAsync(string pattern)
        {
            return (await GetSymbolsAsyncWithHttpInfo(pattern)).Data;
        }

        public Task<ApiResponse<SymbolList>> GetSymbolsAsyncWithHttpInfo(string pattern)
        {
            return CallAsync<SymbolList>("GetSymbols", Method.GET, "scripting/symbols", null, Query("pattern", pattern));
        }

        public TemplateList GetTemplates()
        {
            return GetTemplatesWithHttpInfo().Data;
        }

        public ApiResponse<TemplateList> GetTemplatesWithHttpInfo()
        {
            return Call<TemplateList>("GetTemplates", Method.GET, "scripting/templates");
        }

        public async Task<TemplateList> GetTemplatesAsync()
        {
            return (await GetTemplatesAsyncWithHttpInfo()).Data;
        }

        public Task<ApiResponse<TemplateList>> GetTemplatesAsyncWithHttpInfo()
        {
            return CallAsync<TemplateList>("GetTemplates", Method.GET, "scripting/templates");
        }

        public void RunScript(string scriptFile)
        {
            RunScriptWithHttpInfo(scriptFile);
        }

        public ApiResponse<object> RunScriptWithHttpInfo(string scriptFile)
        {
            return Call<object>("RunScript", Method.GET, "scripting/run", null, Query("scriptFile", scriptFile));
        }

        public Task RunScriptAsync(string scriptFile)
        {
            return RunScriptAsyncWithHttpInfo(scriptFile);
        }

        public Task<ApiResponse<object>> RunScriptAsyncWithHttpInfo(string scriptFile)
        {
            return CallAsync<object>("RunScript", Method.GET, "scripting/run", null, Query("scriptFile", scriptFile));
        }

        public string RunScriptFragment(Script script)
        {
            return RunScriptFragmentWithHttpInfo(script).Data;
        }

        public ApiResponse<string> RunScriptFragmentWithHttpInfo(Script script)
        {
            return Call<string>("RunScriptFragment", Method.POST, "scripting/run", script);
        }

        public async Task<string> RunScriptFragmentAsync(Script script)
        {
            return (await RunScriptFragmentAsyncWithHttpInfo(script)).Data;
        }

        public Task<ApiResponse<string>> RunScriptFragmentAsyncWithHttpInfo(Script script)
        {
            return CallAsync<string>("RunScriptFragment", Method.POST, "scripting/run", script);
        }

        public ApiResponse SetScript(Script script)
        {
            return SetScriptWithHttpInfo(script).Data;
        }

        public ApiResponse<ApiResponse> SetScriptWithHttpInfo(Script script)
        {
            return Call<ApiResponse>("SetScript", Method.POST, "scripting/script", script);
        }

        public async Task<ApiResponse> SetScriptAsync(Script script)
        {
            return (await SetScriptAsyncWithHttpInfo(script)).Data;
        }

        public Task<ApiResponse<ApiResponse>> SetScriptAsyncWithHttpInfo(Script script)
        {
            return CallAsync<ApiResponse>("SetScript", Method.POST, "scripting/script", script);
        }

        public bool? StopScript(string scriptFile)
        {
            return StopScriptWithHttpInfo(scriptFile).Data;
        }

        public ApiResponse<bool?> StopScriptWithHttpInfo(string scriptFile)
        {
            return Call<bool?>("StopScript", Method.GET, "scripting/stop", null, Query("scriptFile", scriptFile));
        }

        public async Task<bool?> StopScriptAsync(string scriptFile)
        {
            return (await StopScriptAsyncWithHttpInfo(scriptFile)).Data;
        }

        public Task<ApiResponse<bool?>> StopScriptAsyncWithHttpInfo(string scriptFile)
        {
            return CallAsync<bool?>("StopScript", Method.GET, "scripting/stop", null, Query("scriptFile", scriptFile));
        }
    }
}
