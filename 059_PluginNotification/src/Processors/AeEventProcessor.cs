/*
 * Turns each state change of an action into a simple OPC A&E event written to
 * <domain>:EventHistory.LastEvent. ProcessAction lets the base class pick the state, then, only
 * when it moved to a different non-null state, runs the state's Message and Source scripts, fills
 * defaults and writes event text in the nine-field layout AEEvent.ParseToEvent reads. The first
 * such change also declares the LastEvent point through a short-lived DataModel.
 */
using Valrotia;
using System.Collections.Generic;

namespace Plugin_Notification.Processors
{
    [Processor(Id = "AeEvent", Name = "OPC A&E Event", LicenseKey = "NOT")]
    public class AeEventProcessor : StatefulProcessor
    {
        /// <summary>
        /// Per instance, not per domain: setup happens once, for the domain of whichever binding
        /// first changes state.
        /// </summary>
        private bool IsInitialized;

        public AeEventProcessor()
        {
        }

        public AeEventProcessor(NotificationThread owner)
            : base(owner)
        {
        }

        public override void ProcessAction(ActionBinding actionBinding, NotificationPoint triggerPoint, IList<ScriptVariable> localVariables = null)
        {
            // Captured before the base call, which may move the binding to another state.
            var priorState = actionBinding.CurrentState;
            base.ProcessAction(actionBinding, triggerPoint, localVariables);
            // Re-entering the same state, or ending with no state, writes nothing.
            if (actionBinding.CurrentState != null && actionBinding.CurrentState != priorState)
            {
                var state = actionBinding.CurrentState;
                var domain = actionBinding.ActionDefinition.Properties["Domain"]?.Value;
                var messageScript = state.GetScript("Message");
                var sourceScript = state.GetScript("Source");
                // Category is read from the action settings, which hold the Category property.
                var category = actionBinding.ActionDefinition.Properties["Category"]?.Value;
                // A null raw value, as from an absent severity property, converts to 0.
                var severity = System.Convert.ToInt32(state.Properties[Constants.Severity]?.RawValue);
                var message = RunExpression(actionBinding, state, messageScript) as string;
                var source = RunExpression(actionBinding, state, sourceScript) as string;

                if (string.IsNullOrEmpty(domain))
                    domain = "OPCAE";
                // Each value gets a fallback text, NoSource, NoMessage or Events, passed to
                // Escaped for when the value is absent.
                source = Escaped(source, "NoSource");
                message = Escaped(message, "NoMessage");
                category = Escaped(category, "Events");
                if (!IsInitialized)
                {
                    IsInitialized = true;
                    InitialSetup(actionBinding);
                }

                // Type 1 marks a simple event; the area and attribute lists are empty, and the
                // time is local now formatted by FileTime.FileTimeString.
                var eventStr = $"(event 1 () {source} {message} {FileTime.FileTimeString(System.DateTime.Now)} {category} {severity} ())";
                var pointName = domain + ":EventHistory.LastEvent";
                actionBinding.Write(pointName, eventStr, time: System.DateTime.Now.ToUniversalTime().ToOADate());
            }
        }

        /// <summary>
        /// Declares the LastEvent point as a permanent string, passing '.', emits the model for the
        /// domain and disposes it straight away.
        /// </summary>
        private void InitialSetup(ActionBinding actionBinding)
        {
            var domain = actionBinding.ActionDefinition.Properties["Domain"]?.Value;
            if (string.IsNullOrEmpty(domain))
                domain = "OPCAE";
            var model = new DataModel<DataPoint>(Owner);
            model.AddToDataModel($"{domain}:EventHistory.LastEvent", '.', PointFlags.Permanent, VariantType.BString);
            model.Emit(domain);
            model.Dispose();
        }

        public override void AddActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.AddActionProperties(settings, availableProperties);
            AddStringProperty(settings, "Domain", _("A&E Data Domain"), _("A&E Settings"), 20, "OPCAE", availableProperties);
            // The Events default matches the fallback category used in ProcessAction.
            AddStringProperty(settings, "Category", _("Category"), _("A&E Settings"), 21, "Events", availableProperties);
        }

        public override void RemoveActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.RemoveActionProperties(settings, availableProperties);
            RemoveProperty(settings, "Domain", availableProperties);
            RemoveProperty(settings, "Category", availableProperties);
        }

        public override void AddStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.AddStateProperties(settings, availableProperties);
            AddScriptProperty(settings, "Message", _("Message"), _("Event Content (Scripts)"), 20, new ScriptDefinition(), availableProperties);
            // Unlike in the condition processor, Source here is a per-state script.
            AddScriptProperty(settings, "Source", _("Source"), _("Event Content (Scripts)"), 22, new ScriptDefinition(), availableProperties);
            AddIntegerProperty(settings, Constants.Severity, _("Severity"), _("Event Settings"), 33, 1, availableProperties);
        }

        public override void RemoveStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.RemoveStateProperties(settings, availableProperties);
            RemoveProperty(settings, "Message", availableProperties);
            RemoveProperty(settings, "Source", availableProperties);
            RemoveProperty(settings, Constants.Severity, availableProperties);
        }
    }
}
