/*
 * Runs the notification plugin. On activation it registers a text conversion for script settings,
 * loads the XML configuration or falls back to defaults, and starts a processing thread when the
 * configuration is enabled. The configuration page receives a copy. Applying it compares the copy
 * with the live configuration, writes any change, and then stops, updates or starts the thread.
 * Status and RestartOnStop coordinate a stop that is still in progress with a re-enable, and the
 * restart happens in the thread's terminating handler. Action templates are saved as .tpl files
 * and loaded from a user folder and the install folder.
 */
namespace Plugin_Notification
{
    #region Framework
    using System;
    using System.Linq;
    using System.Xml.Serialization;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Valrotia;
    using Plugin_Notification.Notifiers;
    using System.Windows.Interop;
    using Scripting;
    using System.Collections.ObjectModel;
    using Valrotia.Wpf;
    using Newtonsoft.Json;
    #endregion

    public class NotificationMain : PluginClass
    {
        // Typed object so that the plugin loads where WPF is missing (Mono); it holds the
        // NotificationConfigControl of the open config page.
        object ConfigWindow = null;
        /// <summary>
        /// The live configuration. The page and GetConfiguration get copies, and
        /// UpdateConfiguration copies into this object rather than replacing it.
        /// </summary>
        public NotificationConfig Config = null;
        /// <summary>
        /// Null while no processing thread exists; it is cleared when the thread reports that it is
        /// terminating.
        /// </summary>
        NotificationThread ProcessingThread = null;
        /// <summary>
        /// Set to StopPending between asking the thread to stop and its termination, and to Stopped
        /// afterwards; it is null before any stop.
        /// </summary>
        public string Status = null;
        /// <summary>
        /// Set when the configuration is enabled again while a stop is pending, so the terminating
        /// handler starts a fresh thread.
        /// </summary>
        bool RestartOnStop = false;
        /// <summary>
        /// Built once by GetXmlOverrides and then reused for every read and write of the
        /// configuration file.
        /// </summary>
        XmlAttributeOverrides XmlOverrides = null;
        public string PresetFolder = "Notification";

        /// <summary>
        /// Assigned by each constructor call, so it refers to the most recently constructed
        /// instance; ExecuteScriptRemotely reaches the plugin through it.
        /// </summary>
        public static NotificationMain Current
        {
            get;
            private set;
        }

        /// <summary>
        /// constructor
        /// </summary>
        public NotificationMain()
        {
            m_HaveConfig = true;            // this plugin setup requires additional configuration form
            m_PluginName = "Notification";
            m_TranslationDomain = "notification";
            m_LicenseAbbrev = "NOT";
            m_IconFile = "Plugin_Notification.bmp";
            Current = this;
        }

        /// <summary>
        /// Set translatable labels.  These can be set before
        /// DataHubUI automatically performs translations.
        /// </summary>
        public void SetConfigLabels()
        {
            m_ConfigLabel = _("Notification Configuration");
            m_IconLabel = _("Notification");
        }

        /// <summary>
        /// Called when DataHub activates the plugin.
        /// Required for all plugins.
        /// </summary>
        public override void OnActivatePlugin()
        {
            // A script setting becomes text through ToString, with null staying null; text becomes
            // a setting by wrapping it as a ScriptDefinition's ScriptText.
            Valrotia.SettingType.Add(Plugin_Notification.Constants.ScriptDefinitionTemplate,
                (prop, value) => value == null ? null : value.ToString(),   // setting to string
                (prop, value) => new ScriptDefinition() { ScriptText = value });  // string to setting

            Config = LoadConfiguration();
            // A null load result is replaced with default settings; these are not written to disk
            // until a change is applied.
            if (Config == null)
            {
                Config = new NotificationConfig();
            }

            MaybeStartProcessing();
        }

        /// <summary>
        /// Called by DataHubUI after activating the plugin,
        /// and on users request to configure the plugin.
        /// </summary>
        /// <returns></returns>
        public override Control OnInitConfig()
        {
            SetConfigLabels();
            // copy the operational config version to the config window version
            WorkingElementHost host = new WorkingElementHost();
            // The page edits a copy built from Config, so abandoning the page leaves the live
            // configuration as it was.
            NotificationConfig tmpConfig = new NotificationConfig(Config);
            NotificationConfigControl configWindow = new NotificationConfigControl(this, tmpConfig);
            // Kept so that OnApplyConfig can read the edited copy back and the stop timer in
            // UpdateConfiguration can use the page's Dispatcher.
            ConfigWindow = configWindow;
            host.Child = configWindow;
            // Creates the window handle now, before the host is returned to the caller.
            host.CreateHandle();
            return host;
        }

        /// <summary>
        /// Called by DataHubUI when the user applies changes
        /// to the configuration.
        /// </summary>
        public override void OnApplyConfig()
        {
            // configuration string will have been stored in the properties
            // of the thread record
            NotificationConfig tmpConfig = ((NotificationConfigControl)ConfigWindow).Config;
            // The cast relies on OnInitConfig having stored the page and OnDestroyConfig not yet
            // having cleared it.
            UpdateConfiguration(tmpConfig);
        }

        /// <summary>
        /// Acts only when the incoming configuration differs from the live one or the window
        /// settings are flagged as changed. It copies the incoming values into the live object,
        /// writes the file and clears the flag. It then takes one of three paths: stop the thread
        /// if the configuration is now disabled, hand the new configuration to a running thread, or
        /// otherwise try to start a thread.
        /// </summary>
        private void UpdateConfiguration(NotificationConfig tmpConfig)
        {
            bool winConfigMod = Config.WindowSettings.IsChanged;
            if (!tmpConfig.Equals(Config) || winConfigMod)
            {
                Config.CopyFrom(tmpConfig);
                WriteConfiguration();
                Config.WindowSettings.IsChanged = false;
                // Disabled while a thread runs: the thread is told to terminate and marked
                // StopPending. If it is still pending 30 seconds later, the timer callback
                // interrupts the thread.
                if ((ProcessingThread != null) && (!Config.IsEnabled))
                {
                    Status = "StopPending";
                    TerminateThread(ProcessingThread);
                    // The timer is built with the open page's Dispatcher, so this path reads
                    // ConfigWindow.
                    OneShotTimer timeOut = new OneShotTimer(((NotificationConfigControl)ConfigWindow).Dispatcher, new TimeSpan(0, 0, 30), () =>
                    {
                        if ((ProcessingThread != null) && (Status == "StopPending"))
                        {
                            ProcessingThread.Thread.Interrupt();
                        }
                    });
                }
                else if ((ProcessingThread != null) && (Status != "StopPending"))
                {
                    // The running thread receives the live Config object itself through
                    // RunInThreadAsync, whereas a newly started thread receives a copy.
                    ProcessingThread.RunInThreadAsync(() =>
                    {
                        ProcessingThread.UpdateConfig(Config);
                    });
                }
                else
                {
                    // Reached when there is no thread, or when a stop is pending:
                    // MaybeStartProcessing either starts a thread or marks a restart for after the
                    // stop.
                    MaybeStartProcessing();
                }
            }

        }

        public void ApplyAndWriteConfiguration(NotificationConfig config)
        {
            UpdateConfiguration(config);
        }

        public bool TemplateExists(string templateName)
        {
            string path = GetTemplateFullPath(templateName);

            // A name that reduces to nothing yields a null path, and File.Exists returns false for
            // null.
            if (System.IO.File.Exists(path))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the user template folder if it is missing, strips every invalid file-name
        /// character from the name plus .tpl, and returns null when only the extension is left.
        /// Example: "a/b" becomes "ab.tpl", while "///" leaves ".tpl" and so returns null.
        /// </summary>
        public string GetTemplateFullPath(string templateName)
        {
            string folderpath = ScriptDocItem.TemplateFolderPath(PresetFolder);
            string fixname = templateName + ".tpl";
            if (!Directory.Exists(folderpath))
            {
                Directory.CreateDirectory(folderpath);
            }

            char[] invalidNameChars = Path.GetInvalidFileNameChars();
            int pos = fixname.IndexOfAny(invalidNameChars);
            // Each pass removes one character and then rescans from the start, until no invalid
            // character remains.
            while (pos >= 0)
            {
                fixname = fixname.Substring(0, pos) + fixname.Substring(pos + 1);
                pos = fixname.IndexOfAny(invalidNameChars);
            }
            if (fixname != ".tpl")
            {
                return System.IO.Path.Combine(folderpath, fixname);
            }
            return null;
        }

        public void SaveTemplate(String templateName, string fullPath, ActionDefinition action)
        {
            // The name is stored with the action so that LoadPresetsFromFolder can skip a second
            // template that has the same TemplateName.
            ActionTemplate template = new ActionTemplate()
            {
                TemplateName = templateName,
                ActionDefinition = action,
            };

            WriteConfigFile<ActionTemplate>(template, fullPath);
        }

        /// <summary>
        /// RestartOnStop is cleared first, so an earlier restart request is dropped unless this
        /// call sets it again. A thread is started only when the configuration is enabled and no
        /// thread exists, and it gets a copy of Config. While an old thread is still stopping, the
        /// restart is deferred by setting RestartOnStop.
        /// </summary>
        private void MaybeStartProcessing()
        {
            RestartOnStop = false;
            if (Config.IsEnabled && (ProcessingThread == null))
            {
                ProcessingThread = InstantiateThread(typeof(NotificationThread), Config.Copy()) as NotificationThread;
                // The handler unsubscribes itself, so each thread is watched only once.
                ProcessingThread.IsTerminating += ProcessingThread_IsTerminating;
            }
            else if (Config.IsEnabled && (Status == "StopPending"))
            {
                RestartOnStop = true;
            }
        }

        private void ProcessingThread_IsTerminating(ThreadClass sender)
        {
            // The field is cleared before any restart, so MaybeStartProcessing sees no thread and
            // creates a new one if the configuration is still enabled.
            ProcessingThread.IsTerminating -= ProcessingThread_IsTerminating;
            ProcessingThread = null;
            Status = "Stopped";
            if (RestartOnStop)
            {
                MaybeStartProcessing();
            }
        }

        /// <summary>
        /// Called by DataHubUI when a user closes down the
        /// configuration dialog, or changes pages.
        /// </summary>
        public override void OnDestroyConfig()
        {
            ConfigWindow = null;
        }

        /// <summary>
        /// Maps each element name in the Notifiers array to its concrete notifier class, so the
        /// serializer can write and read back the derived types. Five names are registered.
        /// </summary>
        private XmlAttributeOverrides GetXmlOverrides()
        {
            // Build dict of overrides to convert notifiers to correct type
            if (XmlOverrides == null)
            {
                XmlOverrides = new XmlAttributeOverrides();
                XmlAttributes attributes = new XmlAttributes();
                attributes.XmlArrayItems.Add(new XmlArrayItemAttribute("EmailNotifier", typeof(EmailNotifier)));
                attributes.XmlArrayItems.Add(new XmlArrayItemAttribute("TwilioNotifier", typeof(TwilioNotifier)));
                attributes.XmlArrayItems.Add(new XmlArrayItemAttribute("WhatsAppNotifier", typeof(WhatsAppNotifier)));
                attributes.XmlArrayItems.Add(new XmlArrayItemAttribute("AlarmNotifier", typeof(AlarmNotifier)));
                attributes.XmlArrayItems.Add(new XmlArrayItemAttribute("HttpNotifier", typeof(HttpNotifier)));
                XmlOverrides.Add(typeof(NotificationConfig), "Notifiers", attributes);
            }
            return XmlOverrides;
        }

        /// <summary>
        /// After deserializing, links are restored: each action state is told its action's type,
        /// and each point binding is pointed at the action's PointDefinition with the same
        /// VariableName. With duplicate names the first match wins, and a binding with no match
        /// keeps its current Definition.
        /// </summary>
        public NotificationConfig LoadConfiguration()
        {
            // we use the path set by PluginCLass
            NotificationConfig result = ReadConfigFile<NotificationConfig>(m_ConfigFile, GetXmlOverrides());
            if (result != null)
            {
                foreach (ActionDefinition actionDef in result.ActionDefinitions)
                {
                    foreach (ActionState actionState in actionDef.ActionStates)
                    {
                        actionState.ActionTypeChanged(actionDef.ActionType);
                    }
                    foreach (ActionBinding actionBind in actionDef.ActionBindings)
                    {
                        foreach (PointBinding pointBinding in actionBind.PointBindings)
                        {
                            PointDefinition ptdef = actionDef.PointDefinitions
                                .FirstOrDefault(x => x.VariableName == pointBinding.VariableName);
                            if (ptdef != null)
                            {
                                pointBinding.Definition = ptdef;
                            }
                        }
                    }
                }
            }
            return result;
        }

        public string ExecuteScriptRemotely(string scriptText, ActionDefinition actionDefinition)
        {
            // Builds a temporary thread holding the script, the example bindings, the live
            // configuration and a new binding for the action. Once its semaphore signals, the
            // script runs through RunInThread, and ExecutionResult is read after that call
            // returns.
            ActionBinding binding = new ActionBinding(actionDefinition);
            DummyThreadClass thread = Current.InstantiateThread(typeof(DummyThreadClass),
                    new object[] { scriptText, actionDefinition.ExamplePointBindings, Current.Config, binding, false }) as DummyThreadClass;

            // Wait on the DummySemaphore for the remote thread to finish creating and initializing the script engine
            thread.DummySemaphore.WaitOne();

            thread.RunInThread(() => { thread.RunScript(); });

            return thread.ExecutionResult;
        }

        /// <summary>
        /// Write the current configuration to the config file.
        /// </summary>
        /// <returns></returns>
        public bool WriteConfiguration()
        {
            string errMsg;
            // The error text is dropped, so callers get only the success flag.
            return WriteConfigFile<NotificationConfig>(Config, m_ConfigFile, GetXmlOverrides(), out errMsg);
        }

        /// <summary>
        /// Generate configuration and return to caller.
        /// </summary>
        /// <returns></returns>
        public NotificationConfig GetConfiguration()
        {
            // Callers receive a copy, so changing it does not touch the live configuration until
            // it is passed to ApplyAndWriteConfiguration.
            NotificationConfig tmpConfig = new NotificationConfig(Config);
            return tmpConfig;
        }

        public ObservableCollection<ActionTemplate> LoadTemplates()
        {
            string installFolderPath;
            var templates = new ObservableCollection<ActionTemplate>();

            //Load user templates first
            installFolderPath = ScriptDocItem.TemplateFolderPath(PresetFolder);
            // User templates are read first, so a user template wins over a system template that
            // has the same TemplateName.
            LoadPresetsFromFolder(installFolderPath, templates);

            //Load system templates
            installFolderPath = System.IO.Path.Combine(m_InstallDir, PresetFolder);
            LoadPresetsFromFolder(installFolderPath, templates);

            return templates;
        }

        private void LoadPresetsFromFolder(string dirname, ObservableCollection<ActionTemplate> templates)
        {
            if (Directory.Exists(dirname))
            {
                // Subfolders are searched as well. A file that throws while it is read is logged
                // and skipped, so the remaining files still load; a null result is skipped without
                // any log entry.
                foreach (string f in Directory.EnumerateFiles(dirname, "*.tpl", SearchOption.AllDirectories))
                {
                    try
                    {
                        ActionTemplate template = ReadConfigFile<ActionTemplate>(f);
                        if (template != null && templates.FirstOrDefault(x => x.TemplateName == template.TemplateName) == null)
                        {
                            templates.Add(template);
                        }
                    }
                    catch(Exception ex)
                    {
                        DataHubLog(LogFacility.ThreadClass, LogLevel.Error, $"[Notification] Could not save action templates: {ex.Message}");
                    }
                }
            }
        }
    }
}
