/*
 * Backs the scripting endpoints by driving the embedded Gamma interpreter and the script files on
 * disk. Script and include lists are read from the product's .cfg file but changed through DataHub
 * commands, while single scripts are read, written, checked and run by path. NormalizeScriptFile
 * is the shared step that turns a requested name into a .g path, falling back to the scripts
 * folder of the config directory. Every interpreter call goes through
 * NancyThread.Current.GammaEval. File names and patterns are escaped with LispString.EscapedString
 * before being embedded, whereas RunScriptFragment embeds the fragment body as code. Replies that
 * are lists are parsed back with LispString.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valrotia;
using IO.Swagger.config.Modules;
using IO.Swagger.config.Models;
using Nancy;
using Nancy.Routing;
using System.Text;

namespace Plugin_Nancy.Modules.Scripting
{
    internal class ConcreteScriptingService : ScriptingService
    {
        private readonly string ConfigFileName;
        private readonly string ConfigDir;

        public ConcreteScriptingService() : base()
        {
            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            // The config file is named after the product, i.e. <product name>.cfg inside the
            // config directory.
            ConfigFileName = Path.Combine(ConfigDir, NancyThread.Current.PluginClassInstance.m_ProductName + ".cfg");
        }

        /// <summary>
        /// A missing file yields two empty lists. load_scripts entries fill Scripts and include
        /// entries fill ConfigFiles; in both, index 1 is the file name and index 2 is the enabled
        /// flag converted by ConcreteHelper.ToBool.
        /// </summary>
        public ScriptingConfig GetConfiguration(NancyContext context)
        {
            var cfg = ScriptingConfig.Builder()
                .Scripts(new List<Script>())
                .ConfigFiles(new List<Script>())
                .Build();

            if (File.Exists(ConfigFileName))
            {
                LispConfigLoader loader = new LispConfigLoader(ConfigFileName);
                var scriptlist = loader.GetAllProperties("load_scripts");

                foreach (var rec in scriptlist)
                {
                    var ScriptFile = rec[1];
                    var enabled = ConcreteHelper.ToBool(rec[2]);

                    Script script = Script.Builder()
                        .FileName(ScriptFile)
                        .IsEnabled(enabled)
                        .Build();

                    cfg.Scripts.Add(script);
                }

                scriptlist = loader.GetAllProperties("include");

                foreach (var rec in scriptlist)
                {
                    var ScriptFile = rec[1];
                    var enabled = ConcreteHelper.ToBool(rec[2]);

                    Script script = Script.Builder()
                        .FileName(ScriptFile)
                        .IsEnabled(enabled)
                        .Build();

                    cfg.ConfigFiles.Add(script);
                }

            }

            return cfg;
        }

        /// <summary>
        /// Adds .g when absent, then keeps the path only if that file exists as given (relative
        /// paths resolve against the process's current directory). Otherwise only the file name is
        /// kept, placed in the scripts folder under NancyMain's config directory, which is created
        /// if missing. Example: "tools/report" becomes "tools/report.g", and if that is absent,
        /// "&lt;config&gt;/scripts/report.g". The folder is created even for read-only callers such
        /// as GetScript.
        /// </summary>
        private string NormalizeScriptFile(string scriptFile)
        {
            if (!scriptFile.EndsWith(".g"))
            {
                scriptFile += ".g";
            }
            if (!File.Exists(scriptFile))
            {
                var ScriptDir = Path.Combine(NancyMain.Current.m_ConfigDir, "scripts");
                if (!Directory.Exists(ScriptDir))
                {
                    Directory.CreateDirectory(ScriptDir);
                }
                scriptFile = Path.Combine(ScriptDir, Path.GetFileName(scriptFile));
            }
            return scriptFile;
        }

        /// <summary>
        /// Returns null rather than an error when the normalized file does not exist.
        /// </summary>
        public Script GetScript(NancyContext context, string scriptFile)
        {
            Script script = null;
            scriptFile = NormalizeScriptFile(scriptFile);
            if (File.Exists(scriptFile))
            {
                script = Script.Builder()
                    .FileName(scriptFile)
                    .Body(File.ReadAllText(scriptFile, Encoding.UTF8))
                    .Build();
            }
            return script;
        }

        public SymbolList GetSymbols(NancyContext context, string pattern)
        {
            // Asks the interpreter for matching symbols through apropos and takes the first parsed
            // expression of the reply as the list of names.
            var symbols = new LispString(NancyThread.Current.GammaEval($"apropos ({LispString.EscapedString(pattern, true, true)});"))
                .GetNextExpression().ToList();

            var list = SymbolList.Builder()
                .Symbols(symbols)
                .Build();

            return list;
        }

        public void RunScript(NancyContext context, string scriptFile)
        {
            scriptFile = NormalizeScriptFile(scriptFile);
            // Loads the file with no prompt; the evaluation result is not returned to the caller.
            NancyThread.Current.GammaEval("load(" + LispString.EscapedString(scriptFile, true, true) + ");", GammaVerbosity.NoPrompt);
        }

        /// <summary>
        /// Returns null when the body parses, otherwise the interpreter's error text.
        /// </summary>
        public string CheckSyntax(NancyContext context, Script script)
        {
            // The body is parsed from a temporary .g file written as UTF-8 without a byte order
            // mark, which is deleted once evaluation returns.
            var scriptFile = Path.GetTempFileName() + ".g";
            File.WriteAllText(scriptFile, script.Body, new UTF8Encoding(false));

            // Doubled braces survive String.Format as literal braces. The block reads each
            // expression until _eof_, so a parse error is caught into result via _last_error_;
            // with no error the block yields result unset, which the check below treats as nil.
            string expr = @" {{ local result, expr, fptr; 
                try {{
                    fptr = open({0}, ""r"", t);
                    while (read(fptr) != _eof_)
                        ;
                }} catch {{ result = _last_error_; princ(_last_error_, ""\n""); }}
                if (fptr) close(fptr); 
                result; }}
                ";
            expr = String.Format(expr, LispString.EscapedString(scriptFile, true, true));
            var last_error = NancyThread.Current.GammaEval(expr);
            File.Delete(scriptFile);

            // An empty reply and the literal nil both mean the file parsed.
            if (!string.IsNullOrEmpty(last_error) && last_error != "nil")
            {
                return last_error;
            }
            return null;
        }

        /// <summary>
        /// Writes only when the body differs from the file's current text, so an unchanged script
        /// is left untouched; a missing file is created unless the body is null. The normalized
        /// path is returned in Data so the caller learns where the script was stored.
        /// </summary>
        public ApiResponse SetScript(NancyContext context, Script script)
        {
            var scriptFile = NormalizeScriptFile(script.FileName);
            string orig_script = null;
            if (File.Exists(scriptFile))
            {
                orig_script = File.ReadAllText(scriptFile);
            }
            if (orig_script != script.Body)
            {
                File.WriteAllText(scriptFile, script.Body, new UTF8Encoding(false));
            }
            var response = ApiResponse.Builder()
                .Data(scriptFile)
                .Code(ErrorCode.None)
                .Build();

            return response;
        }

        /// <summary>
        /// IsEnabled acts as an echo switch: when true, the fragment is printed before it runs and
        /// its value is pretty-printed afterwards. It must be non-null because of the bool casts.
        /// </summary>
        public string RunScriptFragment(NancyContext context, Script script)
        {
            var fileName = System.IO.Path.GetTempFileName() + ".g";
            var body = script.Body.TrimEnd();

            if ((bool)script.IsEnabled)
            {
                NancyThread.Current.GammaEval("princ(\"--> \", " + LispString.EscapedString(body, true, true) + ", \"\\n\")");
            }
            // Adds a missing terminator, e.g. "x + 1" becomes "x + 1;", so the fragment can be
            // wrapped as a statement.
            if (!(body.EndsWith(";") || body.EndsWith("}")))
            {
                body = body + ";";
            }
            // The catch turns an error into the value of _last_error_, and storing the outcome in
            // __last lets the later pretty_print show it.
            body = "__last = progn { try { " + body + "} catch { _last_error_; } };";
            var result = NancyThread.Current.GammaEval(body, GammaVerbosity.NoPrompt);
            if ((bool)script.IsEnabled)
            {
                NancyThread.Current.GammaEval("{ pretty_print(__last); terpri(); }");
            }
            return result;
        }


        public RunningScriptList GetRunningScripts(NancyContext context)
        {
            var result = NancyThread.Current.GammaEval("Application_InstancesAsLisp();");
            var z = new LispString(result);

            List<RunningScript> scripts = new List<RunningScript>();
            if (!string.IsNullOrEmpty(result))
            {
                // The reply is one list whose elements are themselves lists. Each element is
                // parsed again and must have more than five items: index 1 is the class name, 2 to
                // 4 are counts converted by int.Parse, and 5 is the submenu name. Shorter entries
                // are skipped.
                var apps = z.GetNextExpression();
                if (apps != null && apps.Length > 0)
                {
                    for (int i = 0; i < apps.Length; i++)
                    {
                        var app = new LispString(apps[i]).GetNextExpression();
                        if (app.Length > 5)
                        {
                            var script = RunningScript.Builder()
                                .ClassName(app[1])
                                .TimerCount(int.Parse(app[2]))
                                .EventCount(int.Parse(app[3]))
                                .MenuBindingCount(int.Parse(app[4]))
                                .SubMenuName(app[5])
                                .Build();

                            scripts.Add(script);
                        }
                    }
                }

            }
            var list = RunningScriptList.Builder()
                .Scripts(scripts)
                .Build();

            return list;
        }

        public bool? StopScript(NancyContext context, string scriptFile)
        {
            var result = NancyThread.Current.GammaEval($"Application_StopByName({LispString.EscapedString(scriptFile, true, true)});");
            // True only when the interpreter answers t, compared ignoring case; any other reply
            // gives false.
            return result.Equals("t", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Replaces the lists through DataHub commands rather than editing the file. Each list is
        /// cleared before its entries are added, and save_config comes last so the rebuilt lists
        /// are persisted. A null IsEnabled is sent as 0.
        /// </summary>
        public ApiResponse SetConfiguration(NancyContext context, ScriptingConfig body)
        {
            ConcreteHelper.DataHubCommand(@"(scripts_clear)");
            foreach (var script in body.Scripts)
            {
                ConcreteHelper.DataHubCommand(string.Format(@"(script_add {0} {1})", 
                    LispString.EscapedString(script.FileName, true, true),
                    script.IsEnabled.GetValueOrDefault() == true ? 1 : 0));
            }
            ConcreteHelper.DataHubCommand(@"(includes_clear)");
            foreach (var script in body.ConfigFiles)
            {
                ConcreteHelper.DataHubCommand(string.Format(@"(include_add {0} {1})",
                    LispString.EscapedString(script.FileName, true, true),
                    script.IsEnabled.GetValueOrDefault() == true ? 1 : 0));
            }

            ConcreteHelper.DataHubCommand(@"(save_config)");

            var response = ApiResponse.Builder()
              .Code(ErrorCode.None)
              .Build();

            return response;
        }

        public TemplateList GetTemplates(NancyContext context)
        {
            var templateType = "Scripting";
            var helper = new ConcreteHelper();
            // ConcreteHelper fetches the Scripting templates with the g extension, and each is
            // mapped to a template named after its file name.
            var templateContents = helper.GetTemplates(context, templateType, "g");

            return TemplateList.Builder()
                .Templates(templateContents.Select(x => { return SaveTemplateParameters.Builder()
                    .Body(x.Body)
                    .TemplateType(templateType)
                    .TemplateName(x.FileName)
                    .Build(); }).ToList())
                .TemplateType(templateType)
                .Build();
        }

    }
}
