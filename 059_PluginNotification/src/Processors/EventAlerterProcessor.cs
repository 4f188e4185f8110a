/*
 * Does for plain A&E events what ConditionAlerterProcessor does for conditions: each non-empty
 * trigger value is parsed into an AEEvent and, only if parsing succeeds, handed to the base
 * stateless processing as the script variable event.
 */
using Valrotia;
using System.Collections.Generic;

namespace Plugin_Notification.Processors
{
    [Processor(Id = "AeEventAlerter", Name = "OPC A&E Event Alerter", LicenseKey = "NOT")]
    public class EventAlerterProcessor : StatelessProcessor
    {
        public EventAlerterProcessor()
        {
        }

        public EventAlerterProcessor(NotificationThread owner)
            : base(owner)
        { }

        public override void ProcessAction(ActionBinding actionBinding, NotificationPoint triggerPoint, IList<ScriptVariable> localVariables = null)
        {
            if (localVariables == null)
            {
                localVariables = new List<ScriptVariable>();
            }
            string pointval = triggerPoint.StrVal;
            if (!string.IsNullOrEmpty(pointval))
            {
                var evt = new AEEvent();
                // A failed parse is already logged inside ParseToEvent, so here the value is just
                // dropped.
                if (evt.ParseToEvent(pointval, Owner))
                {
                    localVariables.Add(new ScriptVariable("event", evt));
                    base.ProcessAction(actionBinding, triggerPoint, localVariables);
                }
            }
        }

        public override void AddDocItems(ActionDefinition action, Valrotia.Wpf.ScriptDocItem rootItem)
        {
            base.AddDocItems(action, rootItem);
            var rootConditionItem = new Valrotia.Wpf.ScriptDocItem("Event", null, "", rootItem);
            // Unlike the condition alerter, the EventTime entries stay in the documentation.
            rootConditionItem.AddDocsFromPropertyDescriptions(typeof(AEEvent), "event.");
        }

        /// <summary>
        /// Adds no settings of its own; both overrides only forward to the base.
        /// </summary>
        public override void AddActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.AddActionProperties(settings, availableProperties);
        }

        public override void RemoveActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.RemoveActionProperties(settings, availableProperties);
        }
    }
}
