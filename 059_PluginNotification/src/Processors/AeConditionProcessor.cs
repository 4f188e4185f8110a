/*
 * Publishes an OPC A&E condition into a data domain and keeps its live status per action binding.
 * InitialSetup writes category, source and condition definitions to Config points, creates the Ack
 * point and registers it on the binding, and queues the same points in a per-domain DataModel that
 * the one-second tick emits once additions have stopped. Each binding's AEConditionStatus sits in
 * its Userdata, built lazily by GetConditionData from the existing Status point and the action's
 * states, and is handed to scripts as the variable cond. ResetAckPoint and TransmitStatus write
 * the Ack and Status points back for that status.
 */
using Valrotia;
using Scripting.SSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin_Notification.Processors
{
    [Processor(Id = "AeCondition", Name = "OPC A&E Condition", LicenseKey = "NOT")]
    public class AeConditionProcessor : StatefulProcessor, IDisposable
    {
        /// <summary>
        /// Set by each InitialSetup and cleared on every one-second tick; a tick emits models only
        /// when it finds this false.
        /// </summary>
        private bool ModelChanged;
        /// <summary>
        /// Pending data models keyed by domain; null until the first successful setup and emptied
        /// after each emission.
        /// </summary>
        private Dictionary<string, DataModel<DataPoint>> Models;
        private bool disposedValue;
        /// <summary>
        /// Static, so every instance in the process shares one AECategory per category name.
        /// </summary>
        private static Dictionary<string, AECategory> Categories = new Dictionary<string, AECategory>();

        public AeConditionProcessor()
        {
        }

        public AeConditionProcessor(NotificationThread owner)
            : base(owner)
        { }

        /// <summary>
        /// Logs a warning and returns false when the source, domain, category or condition name is
        /// empty, checked in that order so only the first gap is reported; otherwise writes every
        /// definition and returns true.
        /// </summary>
        private bool InitialSetup(ActionBinding actionBinding, AEConditionStatus data)
        {
            var category = actionBinding.ActionDefinition.Properties["Category"]?.Value;
            var domain = actionBinding.ActionDefinition.Properties["Domain"]?.Value;
            var source = GetSource(actionBinding);
            var condition = data.ConditionName;
            var ret = false;
            if (string.IsNullOrEmpty(source))
                Log(LogLevel.Warning, "No source name defined for condition {0}", actionBinding.ActionDefinition.Name);
            else if (string.IsNullOrEmpty(domain))
                Log(LogLevel.Warning, "No domain defined for condition {0}", actionBinding.ActionDefinition.Name);
            else if (string.IsNullOrEmpty(category))
                Log(LogLevel.Warning, "No category defined for condition {0}", actionBinding.ActionDefinition.Name);
            else if (string.IsNullOrEmpty(condition))
                Log(LogLevel.Warning, "No condition name defined for condition {0}", actionBinding.ActionDefinition.Name);
            else
            {
                //Config.Events
                var categoryDefinition = (new CategoryDefinition() { CategoryName = category, EventType = 4 }).ToString();
                // NameToPoint turns colons into dots, so a category A:B lands at
                // <domain>:Config.Events.A.B.
                var categoryPoint = $"{domain}:Config.Events.{NameToPoint(category)}";
                Write(actionBinding, categoryPoint, categoryDefinition);
                //Config.Sources
                var areas = new List<List<string>>();
                // For source Plant:Area1.Pump3 the split gives Plant, Area1, Pump3: the last part
                // becomes the short source name Pump3 and the rest, Plant and Area1, the single
                // area path.
                var splitSourceName = source?.Split(':', '.').ToList() ?? new List<string>();
                var sourceName = source;
                // Split on a non-empty string yields at least one element, so this branch runs
                // whenever setup gets this far.
                if (splitSourceName.Count() > 0)
                {
                    sourceName = splitSourceName.Last();
                    splitSourceName = splitSourceName.Take(splitSourceName.Count() - 1).ToList();
                    areas.Add(splitSourceName);
                }
                // The status keeps the full source text, while the condition definition below gets
                // only the short name.
                data.SourceName = source;
                data.Areas = areas;
                // For source Plant:Area1.Pump3 and condition HighTemp this is
                // Plant.Area1.Pump3.HighTemp, shared by the Config.Conditions, Status and Ack
                // points.
                var subPointName = NameToPoint(source) + "." + NameToPoint(condition);
                var sourceDefinition = data.Source.ToString();
                var sourcePoint = $"{domain}:Config.Sources.{NameToPoint(source)}";
                Write(actionBinding, sourcePoint, sourceDefinition);
                //Config.Conditions
                var conditionDefinitition = new ProcessorConditionDefinition()
                {
                    CategoryName = category,
                    ConditionName = condition,
                    SourceName = sourceName,
                    States = actionBinding.ActionDefinition.ActionStates,
                    AreaPaths = data.Areas
                }.ToString(this, actionBinding);

                var conditionPoint = $"{domain}:Config.Conditions.{subPointName}";
                Write(actionBinding, conditionPoint, conditionDefinitition);
                //Acknowledge point to write back too
                string acknowledgePoint = $"{domain}:Ack.{subPointName}";
                // The Ack point is created before it is registered, and registering it ties writes
                // to that point back to this binding's action.
                Owner.CreatePoint(acknowledgePoint);
                (actionBinding.Register(acknowledgePoint) as NotificationPoint).AddRegisteredAction(actionBinding);

                // Models is null only before the first setup, so the tick handler is attached once
                // per instance; clearing Models later keeps it non-null and prevents a second
                // subscription.
                if (Models == null)
                {
                    Models = new Dictionary<string, DataModel<DataPoint>>();
                    Owner.OneSecondTick += OwnerThread_OneSecondTick;
                }
                if (!Models.ContainsKey(domain))
                {
                    var model = new DataModel<DataPoint>(Owner);
                    Models[domain] = model;
                }
                // Picks the first character from SplitChar's list that occurs in neither the
                // source nor the condition name, builds the model paths with it and hands it to
                // AddToDataModel, so characters inside those names cannot be confused with it;
                // Plant:Area1.Pump3 with HighTemp gives !.
                var designator = SplitChar(source + condition);
                DataModel<DataPoint> ev = Models[domain];
                ev.AddToDataModel($"{domain}:Config{designator}Events{designator}{NameToPoint(category)}", designator, PointFlags.Permanent, VariantType.BString);
                ev.AddToDataModel($"{domain}:Config{designator}Sources{designator}{NameToPoint(source)}", designator, PointFlags.Permanent, VariantType.BString);
                ev.AddToDataModel($"{domain}:Config{designator}Conditions{designator}{subPointName}", designator, PointFlags.Permanent, VariantType.BString);
                ev.AddToDataModel($"{domain}:Status{designator}{subPointName}", designator, PointFlags.Permanent, VariantType.BString);
                // Only the Ack point is writeable; the configuration and status points carry just
                // the Permanent flag.
                ev.AddToDataModel($"{domain}:Ack{designator}{subPointName}", designator, PointFlags.Permanent | PointFlags.Writeable, VariantType.BString);
                // Marks the models as changed so the next tick waits instead of emitting a model
                // still being filled.
                ModelChanged = true;

                ret = true;
            }
            return ret;
        }

        private string GetSource(ActionBinding actionBinding)
        {
            var sourceExpression = actionBinding.ActionDefinition.GetScript("Source");
            // Runs with a null state, so the Source script comes from the action definition, and
            // any result other than a string becomes null.
            var result = RunConditionExpression(actionBinding, null, sourceExpression);
            return result as string;
        }

        /// <summary>
        /// Emits only on a tick that finds no setup since the previous tick, so a burst of setups
        /// is sent together: a setup shortly before tick one makes that tick skip and tick two
        /// emit. Each domain's model is turned into DataHub commands sent one by one, then Models
        /// is emptied.
        /// </summary>
        private void OwnerThread_OneSecondTick(object sender, EventArgs e)
        {
            if (Models != null && Models.Count > 0 && !ModelChanged)
            {
                foreach (var domain in Models.Keys)
                {
                    var model = Models[domain];
                    var designator = domain;
                    var cmds = model.BuildDataHubModel(designator);
                    foreach (string cmd in cmds)
                    {
                        Owner.DataHubCommand(cmd);
                    }
                }
                Models.Clear();
            }
            // Reset on every tick, emitted or not, so one quiet second is enough to release the
            // models.
            ModelChanged = false;
        }

        private void Write(ActionBinding actionBinding, string pointName, object value)
        {
            // Every write is stamped with the current UTC time as an OLE Automation date.
            actionBinding.Write(pointName, value, time: DateTime.Now.ToUniversalTime().ToOADate());
        }

        /// <summary>
        /// Returns the first candidate not found in pointName, or '.' when all of them occur.
        /// </summary>
        private char SplitChar(string pointName)
        {
            var splitChars = "!@#$%^&|/?+=<>\\;-_";
            for (var i = 0; i < splitChars.Length; i++)
            {
                if (!pointName.Contains(splitChars[i]))
                {
                    return splitChars[i];
                }
            }
            return '.';
        }

        internal object RunConditionExpression(ActionBinding actionBinding, string scriptName)
        {
            return RunConditionExpression(actionBinding, actionBinding.CurrentState, scriptName);
        }

        internal object RunConditionExpression(ActionBinding actionBinding, ActionState state, string scriptName)
        {
            ScriptDefinition script = state?.GetScript(scriptName);
            return RunConditionExpression(actionBinding, state, script);
        }

        internal object RunConditionExpression(ActionBinding actionBinding, ActionState state, ScriptDefinition script)
        {
            // GetConditionData runs before the script check, so even a call without a script
            // creates and caches the binding's status.
            AEConditionStatus data = GetConditionData(actionBinding);
            var localVariables = new List<ScriptVariable>();
            object result = null;

            if (script != null)
            {
                localVariables.Add(new ScriptVariable("cond", data));
                result = RunExpression(actionBinding, state, script, localVariables);
            }
            return result;
        }

        /// <summary>
        /// Bools pass through and strings are trimmed at the start: true or false in any case parse
        /// normally, otherwise the first character decides, so yes and 1 are true and no is false.
        /// Any other type, including the integer 1, gives false.
        /// </summary>
        public static bool ToBool(object value)
        {
            if (value is bool)
                return (bool)value;
            if (value is string b)
            {
                b = b.TrimStart();
                if (Boolean.TryParse(b, out bool res))
                    return res;
                if (!string.IsNullOrEmpty(b))
                    return "1yYtT".Contains(b[0]);
            }
            return false;
        }

        /// <summary>
        /// Writes 0 to the condition's Ack point, whose path uses the source name InitialSetup
        /// stored on the status, so it matches the point created there.
        /// </summary>
        private void ResetAckPoint(ActionBinding actionBinding)
        {
            AEConditionStatus data = GetConditionData(actionBinding);
            var domain = data.DomainName;
            var condition = data.ConditionName;
            string acknowledgePoint = $"{domain}:Ack.{SourceToPoint(data)}.{NameToPoint(condition)}";
            Write(actionBinding, acknowledgePoint, 0);
        }

        /// <summary>
        /// Serialises the whole status with its ToString and writes it to the Status point beside
        /// the Ack point.
        /// </summary>
        private void TransmitStatus(ActionBinding actionBinding)
        {
            AEConditionStatus data = GetConditionData(actionBinding);
            var status = data.ToString();
            var statusPoint = $"{data.DomainName}:Status.{SourceToPoint(data)}.{NameToPoint(data.ConditionName)}";
            Write(actionBinding, statusPoint, status);
        }

        /// <summary>
        /// Colons become dots and line breaks and tabs underscores, so Plant:Area1 maps to
        /// Plant.Area1; a null name stays null.
        /// </summary>
        private string NameToPoint(string name)
        {
            return name?
                .Replace(":", ".")
                .Replace("\n", "_")
                .Replace("\r", "_")
                .Replace("\t", "_");
        }

        private string SourceToPoint(AEConditionStatus status)
        {
            var sourceName = status.Source.SourceName;
            return NameToPoint(sourceName);
        }

        /// <summary>
        /// Returns the status cached in the binding's Userdata, building it on first use: its last
        /// value is read back from the Status point if one exists, then the category and one
        /// subcondition per action state are filled in.
        /// </summary>
        private AEConditionStatus GetConditionData(ActionBinding actionBinding)
        {
            AEConditionStatus status = actionBinding.Userdata as AEConditionStatus;
            if (status == null)
            {
                status = new AEConditionStatus();
                // Stored before GetSource runs, because GetSource goes through
                // RunConditionExpression, which calls back here; with Userdata already set that
                // nested call returns this status instead of building another.
                actionBinding.Userdata = status;
                var domain = actionBinding.ActionDefinition.Properties["Domain"]?.Value;
                //Grab the current values of this condition
                if (GetSource(actionBinding) is string source)
                {
                    var condition = actionBinding.ActionDefinition.Properties["ConditionName"]?.Value;
                    // The source name is still unset on the status here, so this path is built
                    // from the script's source, as InitialSetup builds it.
                    string statusPoint = $"{domain}:Status.{NameToPoint(source)}.{NameToPoint(condition)}";
                    var retData = Owner.ReadPoints(new string[] { statusPoint }, false);
                    // Without a Status value the status stays empty; with one it is parsed, and a
                    // parse failure is only logged by ParseToEvent.
                    if (retData[0] != null)
                    {
                        status.ParseToEvent(retData[0].StrVal, Owner);
                    }
                }
                var category = actionBinding.ActionDefinition.Properties["Category"]?.Value;
                status.Category = category ?? "Conditions";
                // The shared Categories map gives every binding with the same category name the
                // same AECategory object.
                if (!Categories.ContainsKey(status.Category))
                {
                    Categories.Add(status.Category, new AECategory() { Name = status.Category });
                }
                var subConditions = actionBinding.ActionDefinition.ActionStates;
                foreach (var sub in subConditions)
                {
                    // These script runs also reach GetConditionData, which now returns the cached
                    // status.
                    var message = RunConditionExpression(actionBinding, sub, "Description") as string;
                    var definition = RunConditionExpression(actionBinding, sub, "Definition") as string;
                    // Convert.ToInt32 turns a null raw value, as from an absent severity property,
                    // into 0.
                    var severity = Convert.ToInt32(sub.Properties[Constants.Severity]?.RawValue);
                    var subCondition = new AESubCondition()
                    {
                        Category = Categories[status.Category],
                        Name = sub.Name,
                        Definition = definition,
                        Description = message,
                        Severity = severity,
                        Expression = string.Empty,
                        State = 0,
                        TimeLastActive = new FileTime(0u, 0u)
                    };
                    status.Subconditions.Add(subCondition);
                }
            }
            return status;
        }

        public override void AddDocItems(ActionDefinition action, Valrotia.Wpf.ScriptDocItem rootItem)
        {
            base.AddDocItems(action, rootItem);
            var rootConditionItem = new Valrotia.Wpf.ScriptDocItem("Condition", null, "", rootItem);
            // Lists the AEConditionStatus properties under the prefix cond., the variable name
            // scripts receive, then drops entries ending in .EventTime.
            rootConditionItem.AddDocsFromPropertyDescriptions(typeof(AEConditionStatus), "cond.");
            rootConditionItem.Remove("\\.EventTime$");
        }

        public override void AddActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.AddActionProperties(settings, availableProperties);
            // The Conditions default below matches the fallback category GetConditionData uses
            // when none is set.
            AddStringProperty(settings, "Domain", _("A&E Data Domain"), _("A&E Settings"), 20, "OPCAE", availableProperties);
            AddStringProperty(settings, "ConditionName", _("Condition Name"), _("A&E Settings"), 21, "MyCondition", availableProperties);
            AddScriptProperty(settings, "Source", _("Source (Script)"), _("A&E Settings"), 22, new ScriptDefinition(), availableProperties);
            AddStringProperty(settings, "Category", _("Category"), _("A&E Settings"), 23, "Conditions", availableProperties);
            AddBooleanProperty(settings, "PartialAck", _("Accept incomplete ACK"), _("A&E Settings"), 24, false, availableProperties);
            AddScriptProperty(settings, "OnAcknowledge", _("OnAcknowledge Script"), _("A&E Settings"), 25, new ScriptDefinition(), availableProperties);
        }

        public override void RemoveActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.RemoveActionProperties(settings, availableProperties);
            RemoveProperty(settings, "Domain", availableProperties);
            RemoveProperty(settings, "ConditionName", availableProperties);
            RemoveProperty(settings, "Category", availableProperties);
            RemoveProperty(settings, "OnAcknowledge", availableProperties);
            RemoveProperty(settings, "Source", availableProperties);
        }

        public override void AddStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.AddStateProperties(settings, availableProperties);
            AddScriptProperty(settings, "Message", _("Message"), _("Event Content (Scripts)"), 22, new ScriptDefinition(), availableProperties);
            AddScriptProperty(settings, "Description", _("Description"), _("Event Content (Scripts)"), 23, new ScriptDefinition(), availableProperties);
            AddScriptProperty(settings, "Definition", _("Definition"), _("Event Content (Scripts)"), 24, new ScriptDefinition(), availableProperties);
            // Severity defaults to 1 per state; GetConditionData and ProcessorConditionDefinition
            // read it through Constants.Severity.
            AddIntegerProperty(settings, Constants.Severity, _("Severity"), _("Event Settings"), 35, 1, availableProperties);
            AddBooleanProperty(settings, "RequireAck", _("Requires Ack"), _("Event Settings"), 36, false, availableProperties);
            AddBooleanProperty(settings, "IsInactive", _("Is Inactive State"), _("Event Settings"), 37, false, availableProperties);
        }

        public override void RemoveStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.RemoveStateProperties(settings, availableProperties);
            RemoveProperty(settings, "Description", availableProperties);
            RemoveProperty(settings, "Definition", availableProperties);
            RemoveProperty(settings, "Message", availableProperties);
            RemoveProperty(settings, Constants.Severity, availableProperties);
            RemoveProperty(settings, "RequireAck", availableProperties);
            RemoveProperty(settings, "IsInactive", availableProperties);
        }

        protected override void Dispose(bool disposing)
        {
            // Models are disposed only on an explicit dispose, and at most once because of
            // disposedValue; the base is always called.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (Models != null)
                        Models.Values.ToList().ForEach(x => x.Dispose());
                }
                disposedValue = true;
            }
            base.Dispose(disposing);
        }
    }
}
