/*
 * Abstract base for action processors that evaluate user scripts when a bound point triggers an
 * action. The owner constructor acquires a license named by the subclass's ProcessorAttribute and
 * disables the processor if none is available. ProcessEvent then routes each trigger into the
 * subclass's ProcessAction. RunExpression is the shared script runner: it exposes caller
 * variables, the app helper, the action, every point binding's current value and every configured
 * notifier to the script. It logs compile and runtime errors instead of throwing. The property
 * helpers add and remove typed SettingsProperty entries, moving removed ones into the caller's
 * availableProperties list. AddDocItems builds the script help tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Valrotia;
using Valrotia.Wpf;

namespace Plugin_Notification.Processors
{
    public abstract class Processor : IProcessor, IScriptDocHost, IDisposable
    { 
        /// <summary>
        /// This flag keeps the Dispose body from running more than once.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// A fresh Guid is generated for each instance.
        /// </summary>
        public Guid Id = Guid.NewGuid();

        public NotificationThread Owner { get; protected set; }

        /// <summary>
        /// Config and ScriptEnvironment dereference Owner, so they throw NullReferenceException
        /// while Owner is still null, as after the parameterless constructor and before
        /// ProcessEvent.
        /// </summary>
        protected NotificationConfig Config
        {
            get { return Owner.Config; }
        }

        protected ScriptEnvironment ScriptEnvironment
        {
            get { return Owner.ScriptEnvironment; }
        }

        /// <summary>
        /// IsEnabled starts true and is set false only by the owner constructor when licensing
        /// fails.
        /// </summary>
        public bool IsEnabled { get; private set; }

        public Processor()
        {
            this.IsEnabled = true;
        }
        public Processor(NotificationThread owner) : this()
        {
            this.Owner = owner;
            // The attribute is looked up on the runtime type, so each concrete processor supplies
            // its own license key.
            ProcessorAttribute attribute = GetType().GetCustomAttribute<ProcessorAttribute>();
            // With no attribute or no owner, no license is requested and the processor stays
            // enabled.
            if (attribute != null && Owner != null)
            {
                if (Owner.AcquireLicense(attribute.LicenseKey) == false)
                {
                    Log(LogLevel.Error, "{0} Processor: No available license of type {1}", attribute.Name, attribute.LicenseKey);
                    IsEnabled = false;
                }                
            }
        }

        protected void Log(LogLevel severity, string format, params object[] args)
        {
            // The text always passes through string.Format, so literal braces in a message must be
            // written as {{ and }}.
            Owner.Log(severity, string.Format(format, args));
        }

        protected string _(string english)
        {
            // This falls back to the global NotificationMain instance, so labels can be translated
            // before an owner is assigned.
            return Owner != null ? Owner._(english) : NotificationMain.Current._(english);
        }

        public abstract void ProcessAction(ActionBinding actionBinding, NotificationPoint triggerPoint, IList<ScriptVariable> localVariables = null);
        public abstract void OnPointChange(ActionBinding actionBinding, NotificationPoint scriptPoint);

        /// <summary>
        /// Returns the script's value, or null when the script definition is not valid or running
        /// it throws.
        /// </summary>
        protected object RunExpression(ActionBinding actionBinding, ActionState state, ScriptDefinition scriptDefinition,
            IList<ScriptVariable> localVariables = null)
        {
            object result = null;
            if (ScriptDefinition.IsValid(scriptDefinition))
            {
                try
                {
                    bool haveValidParameters = false;

                    // Caller-supplied variables go in first, followed by app, action, the point
                    // binding values and the notifiers, in that order.
                    var allLocalVariables = new List<ScriptVariable>();

                    if (localVariables != null)
                    {
                        allLocalVariables.AddRange(localVariables);
                    }

                    // The app object is bound to this action, and AddDocItems documents its
                    // methods under the app. prefix.
                    ApplicationMethods application = new ApplicationMethods(Owner, Owner.ScriptEnvironment, actionBinding);
                    allLocalVariables.Add(new ScriptVariable("app", application));
                    allLocalVariables.Add(new ScriptVariable("action", actionBinding));

                    foreach (PointBinding pointBinding in actionBinding.PointBindings)
                    {
                        // Each point binding's value is read again on every run, so scripts see
                        // the values current at trigger time.
                        object value = pointBinding.GetValue(actionBinding, Owner);
                        allLocalVariables.Add(new ScriptVariable(pointBinding.VariableName, value));
                    }

                    foreach (Notifier notifier in Config.Notifiers)
                    {
                        // Each configured notifier is exposed under its own name, so a notifier
                        // named Pager can be called as Pager.Send(...) from a script.
                        allLocalVariables.Add(new ScriptVariable(notifier.Name, notifier));
                    }

                    if (haveValidParameters == false)
                    {
                        result = scriptDefinition.Execute(ScriptEnvironment, allLocalVariables);
                        // Compile errors surface through CompileException after Execute rather
                        // than as exceptions.
                        if (scriptDefinition.CompileException != null)
                        {
                            string scriptText = scriptDefinition.ScriptText;
                            // Long scripts are cut for the log, e.g. a 300-character script logs
                            // its first 128 characters followed by " ...".
                            if (scriptText.Length > 128)
                            {
                                scriptText = scriptText.Substring(0, 128) + " ...";
                            }
                            string actionName = actionBinding.ActionDefinition.Name;

                            // Line breaks in the compiler message become spaces so the error stays
                            // on one log line, and a null state is shown as NoState.
                            Log(LogLevel.Error, "Error in script expression: {0} - {1} - {2}\n{3}:\n    {4}",
                                actionName, state?.Name ?? "NoState", scriptDefinition.Label, scriptText,
                                scriptDefinition.CompileException.Message.Replace("\n", " ").Replace("\r", " "));
                        }
                    }
                    else
                    {
                        Log(LogLevel.Information, "Script bindings not fully defined - action not executed: {0}",
                            actionBinding.ActionDefinition.Name);

                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown while running are logged here, leaving result null.
                    Log(LogLevel.Error, "Script expression failed to run: {0}", ex.Message);
                }
            }
            return result;
        }

        /// <summary>
        /// Only a boxed bool counts, and negation applies only then. For example, AsBool(true,
        /// true, false) gives false and AsBool(false, true, false) gives true. Any other value,
        /// including null or the string "true", returns defaultValue unnegated.
        /// </summary>
        protected bool AsBool(object result, bool negated, bool defaultValue)
        {
            bool conditionResult = defaultValue;
            if (result is bool)
            {
                conditionResult = (bool)result;
                if (negated)
                {
                    conditionResult = !conditionResult;
                }
            }
            return conditionResult;
        }

        /// <summary>
        /// A null value is replaced by defaultValue before escaping, and non-strings are escaped
        /// through their ToString text.
        /// </summary>
        public static string Escaped(object value, string defaultValue = "")
        {
            if (value == null)
            {
                value = defaultValue;
            }
            return LispString.EscapedString(value.ToString(), true, true); ;
        }

        /// <summary>
        /// Owner is overwritten on every call. The license check lives only in the owner
        /// constructor, so assigning Owner here does not re-check it.
        /// </summary>
        public void ProcessEvent(NotificationThread owner, NotificationPoint triggerPoint, ActionBinding actionBinding)
        {
            this.Owner = owner;

            if (IsEnabled)
            {
                // Triggers pass no caller-supplied local variables.
                ProcessAction(actionBinding, triggerPoint);
            }

        }


        /// <summary>
        /// This overload places the script property in the translated Scripts category.
        /// </summary>
        protected SettingsProperty AddScriptProperty(SettingsList properties, string name, string label, int priority, ScriptDefinition scriptDefinition, List<SettingsProperty> availableProperties)
        {
            return AddScriptProperty(properties, name, label, _("Scripts"), priority, scriptDefinition, availableProperties);
        }

        protected SettingsProperty AddScriptProperty(SettingsList properties, string name, string label, string propertyCategory, int priority, ScriptDefinition scriptDefinition, List<SettingsProperty> availableProperties)
        {
            return PropertyExtensions.AddScriptProperty(properties, name, label, propertyCategory, priority, scriptDefinition, availableProperties);
        }




        /// <summary>
        /// Each helper builds a SettingsProperty with a type tag string (Enum, Integer, Boolean,
        /// Real, File, Folder, String, Password) and adds it to the list along with
        /// availableProperties.
        /// </summary>
        public SettingsProperty AddEnumProperty(SettingsList properties, string name, string label, Type enumType, string category, int sortOrder, object value, List<SettingsProperty> availableProperties)
        {
            // Only the Enum helper passes a Type, the enum type, in the slot where the other
            // helpers pass string.Empty.
            SettingsProperty prop = new SettingsProperty(name, null, label, "Enum", enumType, category, sortOrder, value, null);
            return properties.AddProperty(prop, availableProperties);
        }

        public SettingsProperty AddIntegerProperty(SettingsList properties, string name, string label, string category, int sortOrder, long value, List<SettingsProperty> availableProperties)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, "Integer", string.Empty, category, sortOrder, value, null);
            return properties.AddProperty(prop, availableProperties);
        }
        public SettingsProperty AddBooleanProperty(SettingsList properties, string name, string label, string category, int sortOrder, bool value, List<SettingsProperty> availableProperties)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, "Boolean", string.Empty, category, sortOrder, value, null);
            return PropertyExtensions.AddProperty(properties, prop, availableProperties);
        }

        public SettingsProperty AddDoubleProperty(SettingsList properties, string name, string label, string category, int sortOrder, double value, List<SettingsProperty> availableProperties)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, "Real", string.Empty, category, sortOrder, value, null);
            return properties.AddProperty(prop, availableProperties);
        }

        public SettingsProperty AddFileProperty(SettingsList properties, string name, string label, string category, int sortOrder, string filename, string filter, List<SettingsProperty> availableProperties)
        {
            // The file filter travels as FilePropertyData; the other helpers pass null there.
            SettingsProperty prop = new SettingsProperty(name, null, label, "File", string.Empty, category, sortOrder, filename, new FilePropertyData(filter));
            return properties.AddProperty(prop, availableProperties);
        }

        public SettingsProperty AddFolderProperty(SettingsList properties, string name, string label, string category, int sortOrder, string foldername, List<SettingsProperty> availableProperties)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, "Folder", string.Empty, category, sortOrder, foldername, null);
            return properties.AddProperty(prop, availableProperties);
        }
        public SettingsProperty AddStringProperty(SettingsList properties, string name, string label, string category, int sortOrder, string value, List<SettingsProperty> availableProperties)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, "String", string.Empty, category, sortOrder, value, null);
            return properties.AddProperty(prop, availableProperties);
        }

        public SettingsProperty AddPasswordProperty(SettingsList properties, string name, string label, string category, int sortOrder, string value, List<SettingsProperty> availableProperties)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, "Password", string.Empty, category, sortOrder, value, null);
            return properties.AddProperty(prop, availableProperties);
        }

        /// <summary>
        /// A removed property is kept in availableProperties so it can be offered again later. The
        /// result is false, and the list is untouched, when no property has that id.
        /// </summary>
        protected bool RemoveProperty(SettingsList settings, string id, List<SettingsProperty> availableProperties)
        {
            SettingsProperty property = settings.RemoveProperty(id);
            if(property != null)
            {
                availableProperties.Add(property);
            }
            return (property != null);
        }

        public abstract void RemoveActionProperties(SettingsList settings, List<SettingsProperty> availableProperties);
        public abstract void AddActionProperties(SettingsList settings, List<SettingsProperty> availableProperties);






        /// <summary>
        /// The tree's sections follow what RunExpression exposes to scripts: action point
        /// variables, app methods and configured notifiers, alongside the standard point, log,
        /// quality, math, statistics and JSON items.
        /// </summary>
        public virtual void AddDocItems(ActionDefinition action, ScriptDocItem rootItem)
        {
            // Point variables are listed with their names and types from the action's
            // PointDefinitions.
            ScriptDocItem variablesItem = new ScriptDocItem("Variables", null, "Variables defined for this template", rootItem);

            foreach (PointDefinition ptd in action.PointDefinitions)
            {
                variablesItem.Add(ptd.VariableName, ptd.VariableType.ToString());
            }

            rootItem.AddStandardPointItems();

            var applicationItem = new ScriptDocItem("Application", null, null, rootItem);
            applicationItem.AddDocsFromMethodDescriptions(typeof(ApplicationMethods),
                MethodDocFlags.ShowMethodDescription | MethodDocFlags.ShowParameterDescription, "app.");

            var notifiersItem = new Valrotia.Wpf.ScriptDocItem("Notifiers", null, "Notifiers configured in the notifiers section", rootItem);
            // Notifiers come from the global configuration rather than Owner, so the help tree can
            // be built without an owner.
            foreach (Notifier notifier in NotificationMain.Current.Config.Notifiers)
            {
                var notifierType = notifier.NotifierType;
                ScriptDocItem notifierItem = notifiersItem.Add(notifier.Name, notifierType + " configured in Notifiers section");
                notifierItem.Add(notifier.Name + ".Send(sender,receiver,subject,body);", "Send a message to the " + notifier.Name + " notifier");

                foreach (SettingsProperty prop in notifier.Settings)
                {
                    // Password settings are left out of the help tree, matched case-insensitively
                    // on the type tag.
                    if(prop.Type.Equals("password", StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }
                    notifierItem.Add(notifier.Name + ".Settings[\"" + prop.Name + "\"]", "Get the " + prop.Name + " setting for notifier " + notifier.Name);

                }
            }

            rootItem.AddStandardLogItems();
            rootItem.AddStandardQualityItems();
            rootItem.AddStandardMathItems();

            var statisticsItem = new ScriptDocItem("Statistics", null, "Properties of statistics from app.Statistics(...)", rootItem);
            statisticsItem.AddDocsFromPropertyDescriptions(typeof(Plugin_Notification.Functions.SlidingWindowAccumulator), "");
            rootItem.AddStandardJsonItems();
        }

        /// <summary>
        /// Removes the same two ids that AddStateProperties adds below.
        /// </summary>
        public virtual void RemoveStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            this.RemoveProperty(settings, Constants.Name, availableProperties);
            this.RemoveProperty(settings, "OnlyGoodQuality", availableProperties);
        }

        public virtual void AddStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            // Every state gets a Name defaulting to MyState and an OnlyGoodQuality flag defaulting
            // to true, at sort orders 2 and 3.
            this.AddStringProperty(settings, Constants.Name, _("Name"), _("Settings"), 2, "MyState", availableProperties);
            this.AddBooleanProperty(settings, "OnlyGoodQuality", _("Only trigger on Good quality"), _("Settings"), 3, true, availableProperties);
        }

        /// <summary>
        /// The base implementation only records that disposal happened.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Read by the owner constructor: LicenseKey is the license to acquire, and Name appears in the
    /// error logged when none is available.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ProcessorAttribute : Attribute
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string LicenseKey { get; set; }
        public ProcessorAttribute() {}
    }
}
