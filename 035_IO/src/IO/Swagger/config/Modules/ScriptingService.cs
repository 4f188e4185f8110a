/*
 * Declares scripting calls: configuration get and set, reading and saving a Script by file,
 * listing symbols, templates and running scripts, and running, stopping or syntax-checking
 * scripts.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface ScriptingService {

         /// <summary>
         /// Returns a string rather than an ApiResponse, as RunScriptFragment does.
         /// </summary>
         string CheckSyntax(NancyContext context, IO.Swagger.config.Models.Script script);
        
        IO.Swagger.config.Models.ScriptingConfig GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.RunningScriptList GetRunningScripts(NancyContext context);
        
        IO.Swagger.config.Models.Script GetScript(NancyContext context, string scriptFile);
        
        IO.Swagger.config.Models.SymbolList GetSymbols(NancyContext context, string pattern);
        
        IO.Swagger.config.Models.TemplateList GetTemplates(NancyContext context);
        
        /// <summary>
        /// Returns nothing, unlike RunScriptFragment, which takes a Script object and returns a
        /// string.
        /// </summary>
        void RunScript(NancyContext context, string scriptFile);
        
        string RunScriptFragment(NancyContext context, IO.Swagger.config.Models.Script script);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.ScriptingConfig body);
        
        IO.Swagger.config.Models.ApiResponse SetScript(NancyContext context, IO.Swagger.config.Models.Script script);
        
        /// <summary>
        /// The nullable bool allows null besides true and false.
        /// </summary>
        bool? StopScript(NancyContext context, string scriptFile);
    } 
}
