/*
 * Runs a stateless action for each trigger value that parses as an A&E condition status, exposing
 * it to scripts as event. Empty values and values ParseToEvent rejects skip the base processing
 * entirely.
 */
using Valrotia;
using System.Collections.Generic;

namespace Plugin_Notification.Processors
{
    [Processor(Id = "AeConditionAlerter", Name = "OPC A&E Condition Alerter", LicenseKey = "NOT")]
    public class ConditionAlerterProcessor : StatelessProcessor
    {
        public ConditionAlerterProcessor()
        {
        }

        public ConditionAlerterProcessor(NotificationThread owner)
            : base(owner)
        { }

        public override void ProcessAction(ActionBinding actionBinding, NotificationPoint triggerPoint, IList<ScriptVariable> localVariables = null)
        {
            // A fresh list is made when none is passed so the event variable can be added.
            if (localVariables == null)
            {
                localVariables = new List<ScriptVariable>();
            }
            string pointval = triggerPoint.StrVal;
            if (!string.IsNullOrEmpty(pointval))
            {
                var cond = new AEConditionStatus();
                if (cond.ParseToEvent(pointval, Owner))
                {
                    localVariables.Add(new ScriptVariable("event", cond));
                    base.ProcessAction(actionBinding, triggerPoint, localVariables);
                }
            }
        }

        public override void AddDocItems(ActionDefinition action, Valrotia.Wpf.ScriptDocItem rootItem)
        {
            base.AddDocItems(action, rootItem);
            var rootConditionItem = new Valrotia.Wpf.ScriptDocItem("Event", null, "", rootItem);
            // Documents the AEConditionStatus properties under event., minus the EventTime
            // entries.
            rootConditionItem.AddDocsFromPropertyDescriptions(typeof(AEConditionStatus), "event.");
            rootConditionItem.Remove("\\.EventTime$");
        }
    }
}
