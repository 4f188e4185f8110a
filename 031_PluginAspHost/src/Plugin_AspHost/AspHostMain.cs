using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Plugin_AspHost
{
    /// <summary>
    /// This is the main class of our plugin. In the plugin constructor, we add new ProcessCommand
    /// functions to respond to command strings from the datahub, and tell the datahub that we have
    /// a config window.
    /// </summary>
    public partial class AspHostMain : Valrotia.PluginClass
    {
        private ConfigPanel ConfigWindow
        {
            get; set;
        }

        private AspHostConfig Config
        {
            get; set;
        }

        /// <summary>
        /// Constructor
        /// Fills in parameters about our plugin that datahub will look at when deciding how to load the plugin 
        /// </summary>
        public AspHostMain()
        {
            m_HaveConfig = false;
            m_PluginName = "AspHost";
            m_IconLabel = "ASP Host";
            m_LicenseAbbrev = "CORE";
            m_TranslationDomain = "asphost";
            m_IconFile = "Security.bmp";
        }

        public override void OnLoadComplete(string commandline)
        {
            base.OnLoadComplete(commandline);

            m_ConfigLabel = _("Configure ASP .NET Host");

            // Create datahub commands
            AddDataHubCommand("dotnetasp", 6, 1000, "(dotnetasp socket ssl_ptr httparams queryparams funcname [func_args...])", Valrotia.CommandAuthFlags.ProcessInBackgroundThread);
            AddDataHubCommand("declareasp", 6, 6, "(declareasp url url classname active internal)", Valrotia.CommandAuthFlags.ProcessInBackgroundThread);
            AddDataHubCommand("refreshasp", 1, 1, "(refreshasp)", Valrotia.CommandAuthFlags.ProcessInBackgroundThread);

            // Read config file
            ReadConfigFile(Path.Combine(m_InstallDir, m_ConfigFile));
        }

        public override void OnAllPluginsLoaded()
        {
            // Now that all plugins are loaded, we can send our urls
            DeclareASP("*.asp", typeof(AspHandlerThread), true, true);
            DeclareASP("*.asx", typeof(AspHandlerThread), true, true);
            DeclareASP("/filesystem", typeof(FileSystemThread), true, true);
            DeclareASP("/webapp", typeof(WebAppThread), true, true);

            TransmitUrlsToWebServer(null, null);
        }

        /// <summary>
        /// Called by datahub to initialize the configuration panel
        /// </summary>
        /// <returns></returns>
        public override Control OnInitConfig()
        {
            ConfigWindow = new ConfigPanel();
            ConfigWindow.SetConfig(Config);
            return ConfigWindow;
        }

        // Compare urls. EqualityComparer was not reliable, so roll our own
        private class AspUrlComparer : IEqualityComparer<AspUrl>
        {
            public bool Equals(AspUrl x, AspUrl y)
            {
                // Equality covers every stored field, including IsSent's neighbours but not IsSent
                // itself, so a url whose only change is its sent state still matches its old copy.
                return x.Active == y.Active &&
                    x.Classname == y.Classname &&
                    x.Filename == y.Filename &&
                    x.Filetime == y.Filetime &&
                    x.IsInternal == y.IsInternal &&
                    x.SelectedClassname == y.SelectedClassname &&
                    x.Url == y.Url;
            }

            public int GetHashCode(AspUrl obj)
            {
                // Every url hashes to the same bucket, so Except and other hashed lookups fall
                // back to Equals for every pair; this keeps results correct at the cost of
                // quadratic time on large url lists.
                return 0;
            }

        };

        /// <summary>
        /// Called by datahub when the configuration panel closes and there are unsaved changes.
        /// </summary>
        public override void OnApplyConfig()
        {
            AspHostConfig newConfig = ConfigWindow.ReadConfig();

            // Copy the internal urls from the old config
            newConfig.InternalUrls = Config.InternalUrls;

            // Copy the IsSent flags from the old config
            foreach (AspUrl newurl in newConfig.Urls)
            {
                // A url edited in the panel no longer matches any old entry, so it keeps IsSent
                // false and will be sent again.
                AspUrl oldurl = Config.Urls.Where(x => (new AspUrlComparer().Equals(x, newurl))).FirstOrDefault();
                if (oldurl != null)
                {
                    newurl.IsSent = oldurl.IsSent;
                }
            }
            // Tell datahub to update its URLs: TransmitUrlsToWebServer reads the new lists from
            // Config and the old ones from its arguments.
            AspHostConfig oldConfig = Config;
            Config = newConfig;
            TransmitUrlsToWebServer(oldConfig.Urls, oldConfig.InternalUrls);

            // Save config file already!
            WriteConfigFile(Path.Combine(m_InstallDir, m_ConfigFile));
        }

        public override void OnDestroyConfig()
        {
            ConfigWindow = null;
        }

        [DebuggerStepThrough]
        private void ReadConfigFile(string filename)
        {
            TextReader reader = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AspHostConfig));
                reader = new StreamReader(filename);
                // StreamReader's constructor either returns an object or throws, so the else
                // branch is reached only through an exception path, never through a null reader.
                if (reader != null)
                {
                    AspHostConfig readConfig = (AspHostConfig)serializer.Deserialize(reader);
                    if (readConfig != null)
                    {
                        // On the first read Config is still null, so there are no internal urls to
                        // carry over.
                        if (Config != null)
                        {
                            // copy the InternalUrls. They will be added by datahub before we get here.
                            readConfig.InternalUrls = Config.InternalUrls;
                        }
                        Config = readConfig;
                    }
                    else
                    {
                        throw new InvalidDataException("Invalid content in configuration file: " + filename);
                    }
                }
                else
                {
                    throw new FileNotFoundException("Could not read configuration file: " + filename);
                }
            }
            catch (FileNotFoundException)
            {
                // Don't worry about not having a config file, but make sure config isn't null
            }
            catch (Exception e)
            {
                base.DataHubLog("AspHost: Could not read configuration: " + filename + ": " + e.Message);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            // Any failure to read leaves Config unset on first load; a default config is created
            // so later code can use Config without null checks.
            if (Config == null)
            {
                Config = new AspHostConfig();
            }
        }

        private void WriteConfigFile(string filename)
        {
            // Write the file
            TextWriter writer = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AspHostConfig));
                writer = new StreamWriter(filename);
                // The writer is opened before serializing, so a serialization failure leaves a
                // truncated or empty file behind.
                serializer.Serialize(writer, Config);
            }
            catch (Exception e)
            {
                base.DataHubLog("AspHost: Could not write configuration: " + filename + ": " + e.Message);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
            }
        }

        private void AddArg(Dictionary<string, string> dict, string expr, bool decode)
        {
            int index = expr.IndexOf('=');
            // An expression with no '=' or with '=' in first place (empty name) is dropped; only
            // the first '=' splits, so "a=b=c" gives name "a" and value "b=c".
            if (index > 0)
            {
                string name = expr.Substring(0, index);
                string value = expr.Substring(index + 1);

                if (decode)
                {
                    // Header arguments pass decode false and are kept literal; only query
                    // parameters are URL-decoded.
                    name = System.Web.HttpUtility.UrlDecode(name);
                    value = System.Web.HttpUtility.UrlDecode(value);
                }

                AddArg(dict, name, value);
            }
        }

        private void AddArg(Dictionary<string, string> dict, string name, string value)
        {
            if (!dict.ContainsKey(name))
            {
                dict.Add(name, value);
            }
            else
            {
                // If the key exists, join the old and new values with a comma
                dict[name] = dict[name] + "," + value;
            }
        }

        private Dictionary<string, string> ExtractHttpArgs(string s)
        {
            Valrotia.LispString lispstr = new Valrotia.LispString(s);

            // Parse s into a list of key=value pairs and add them to the dictionary.
            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // Only the first expression of the string is read; its elements are the header pairs.
            string[] argv = lispstr.GetNextExpression();
            if (argv != null)
            {
                foreach (string expr in argv)
                {
                    AddArg(dict, expr, false);
                }
            }
            return dict;
        }

        private Dictionary<string, string> ExtractQueryParams(string s)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // An empty query string splits into one empty element, which AddArg ignores, giving an
            // empty dictionary.
            string[] argv = s.Split('&');
            foreach (string expr in argv)
            {
                AddArg(dict, expr, true);
            }
            return dict;
        }

        private System.Reflection.Assembly SearchAssembly(string classname)
        {
            System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (System.Reflection.Assembly assembly in assemblies)
            {
                if (assembly.GetType(classname) != null)
                {
                    return assembly;
                }
            }
            return null;
        }

        private System.Reflection.Assembly BuildAssembly(string code)
        {
            // Create compiler options
            CSharpCodeProvider provider = new CSharpCodeProvider();
            string toppath = Application.StartupPath;
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateExecutable = false;
            // The compiled page lives only in memory and is loaded into this AppDomain, so it
            // cannot be unloaded until the process ends.
            parameters.GenerateInMemory = true;
            // Pages can only use types from the plugin framework (DataHubPlugin) and this plugin
            // beyond the default set; here both are built into the assembly that holds this class.
            parameters.ReferencedAssemblies.Add(typeof(AspHostMain).Assembly.Location);

            // Compile code
            CompilerResults results = provider.CompileAssemblyFromSource(parameters, new[] { code });

            // Report errors
            if (results.Errors.HasErrors)
            {
                StringBuilder errors = new StringBuilder("Compiler Errors :\r\n");
                foreach (CompilerError error in results.Errors)
                {
                    errors.AppendFormat("Line {0},{1}\t: {2}\n", error.Line, error.Column, error.ErrorText);
                }
                // All compiler errors are joined into one message so the caller sees every line
                // and column at once.
                throw new Exception(errors.ToString());
            }

            // Return a handle to the assembly class
            return results.CompiledAssembly;

        }

        private System.Reflection.Assembly LoadCSharpFile(string filename)
        {
            // Read the file, so we can pass it to the compiler
            string code = System.IO.File.ReadAllText(filename, Encoding.UTF8);

            return this.BuildAssembly(code);
        }

        private bool IsTrue(string arg)
        {
            bool retval = false;
            if (string.IsNullOrEmpty(arg))
            {
                retval = false;
            }
            else
            {
                // Only the first character counts: "yes", "True" and "1" are true; "no", "0",
                // "false" and empty are false.
                if ("yYtT1".IndexOf(arg[0]) != -1)
                {
                    retval = true;
                }
            }
            return retval;
        }

        public override string ProcessDataHubCommand(string[] argv)
        {
            string trueValue = "t";

            if (argv[0] == "dotnetasp")
            {
                this.ExecuteSubThreadCommand(argv);
                // The handler always answers "t"; errors inside the sub-thread command are not
                // reported through this return value.
                return trueValue;
            }
            else if (argv[0] == "declareasp")
            {
                // Add a new url to our Config, and tell the datahub about it
                string url = argv[1];
                string filename = argv[2];
                string classname = argv[3];
                bool active = IsTrue(argv[4]);
                bool internalurl = IsTrue(argv[5]);

                // Watch out: Config is in the UI thread. That's ok as long as we don't change the
                // Urls deeply enough to break other threads, if any exist.
                AspUrl addedUrl = Config.AddUrl(url, filename, classname, active, internalurl);

                this.TransmitUrlToWebServer(addedUrl);

                return trueValue;
            }
            else if (argv[0] == "refreshasp")
            {
                // Refresh the list of URLs
                this.TransmitUrlsToWebServer(Config.Urls, Config.InternalUrls);
            }
            // refreshasp and unknown commands fall through here and also answer "t".
            return trueValue;
        }

        /// <summary>
        /// Send new urls to the webserver and remove old ones
        /// </summary>
        /// <param name="oldUrls"></param>
        /// <param name="oldInternalUrls"></param>
        private void TransmitUrlsToWebServer(List<AspUrl> oldUrls, List<AspUrl> oldInternalUrls)
        {
            // Convert to list so we can modify the contents
            List<AspUrl> allUrls = new List<AspUrl>(Config.Urls);
            allUrls.AddRange(Config.InternalUrls);

            List<AspUrl> allOldUrls = new List<AspUrl>();
            if (oldUrls != null)
            {
                allOldUrls.AddRange(oldUrls);
            }
            if (oldInternalUrls != null)
            {
                allOldUrls.AddRange(oldInternalUrls);
            }

            // With no old lists, as on startup, the server's whole list is cleared with "*" and
            // every url is marked unsent so all of them are sent again below.
            if (allOldUrls.Count == 0)
            {
                // Remove everything
                base.DataHubCommand("(WebRemoveSpecialUrl \"*\")");
                foreach (AspUrl url in allUrls)
                {
                    url.IsSent = false;
                }
            }

            else
            {
                // Remove old urls
                List<AspUrl> removedUrls = allOldUrls.Except(allUrls, new AspUrlComparer()).ToList();

                // Step one: collect the URLs that have not been sent yet
                var unsentUrls = allUrls.Where(x => !x.IsSent).ToList();

                // Step two: Don't try to remove the unsentUrls
                allUrls = allUrls.Except(allOldUrls, new AspUrlComparer()).ToList();
                // Urls that were never sent, such as inactive ones or failed sends, match their
                // old copy and would be dropped by the Except above, so they are added back for
                // another try; urls both unsent and new can appear twice and be sent twice.
                allUrls.AddRange(unsentUrls);

                foreach (AspUrl url in removedUrls)
                {
                    base.DataHubCommand(string.Format("(WebRemoveSpecialUrl {0})", Valrotia.LispString.EscapedString(url.Url, true)));
                }
            }

            foreach (AspUrl url in allUrls)
            {
                TransmitUrlToWebServer(url);
            }
        }

        /// <summary>
        /// Send a new url to the datahub, and set its IsSent flag if the response is success
        /// </summary>
        /// <param name="url"></param>
        private void TransmitUrlToWebServer(AspUrl url)
        {
            // Inactive urls are never sent and stay unsent; a send counts as done only when the
            // reply contains "success" in any case.
            if (url.Active && base.DataHubCommand(string.Format(@"(WebAddSpecialUrl {0})",
                Valrotia.LispString.EscapedString(url.Url, true))).IndexOf("success", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                url.IsSent = true;
            }
        }

    };
}
