/*
 * Runs an action without remembering a current state. On each trigger, every enabled state's
 * condition is evaluated in list order, and a true result runs that state's IfTrue script.
 * StopOnFirstTrue decides whether the first match ends the pass. Each state is configured with
 * only a condition and a script, on top of the base Name and quality settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valrotia;

namespace Plugin_Notification.Processors
{
    [Processor(Id = "Stateless", Name = "Stateless", LicenseKey = "NOT")]
    public class StatelessProcessor : Processor
    {
        public StatelessProcessor() { }
        public StatelessProcessor(NotificationThread owner) : base(owner) { }

        /// <summary>
        /// Subclasses can return false to run the script of every matching state in list order, not
        /// just the first.
        /// </summary>
        protected virtual bool StopOnFirstTrue
        {
            get {  return true; }
        }
        public override void ProcessAction(ActionBinding actionBinding, NotificationPoint triggerPoint, IList<ScriptVariable> localVariables = null)
        {
            foreach (ActionState state in actionBinding.ActionDefinition.ActionStates.Where(x => x.IsEnabled))
            {
                // States that require good quality are skipped when the trigger point's quality is
                // not good.
                if(state.OnlyGoodQuality && !triggerPoint.IsGoodQuality)
                {
                    continue;
                }
                object result = RunExpression(actionBinding, state, state.EntryConditionScript, localVariables);
                // Only a boolean true result counts as a match; null, failed scripts and non-bool
                // values do not.
                bool conditionResult = AsBool(result, false, false);
                if (conditionResult)
                {
                    RunExpression(actionBinding, state, state.EnterScript, localVariables);
                    if(StopOnFirstTrue)
                    {
                        break;
                    }
                }
            }           
        }

        /// <summary>
        /// Removes the same ids that AddStateProperties adds below.
        /// </summary>
        public override void RemoveStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.RemoveStateProperties(settings, availableProperties);
            this.RemoveProperty(settings, Constants.EntryConditionScript, availableProperties);
            this.RemoveProperty(settings, Constants.EnterScript, availableProperties);
        }

        public override void AddStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.AddStateProperties(settings, availableProperties);
            // These use the same setting ids as the stateful entry condition and OnEntry script,
            // under the labels Condition and IfTrue script.
            AddScriptProperty(settings, Constants.EntryConditionScript, _("Condition"),
            12, new ScriptDefinition(), availableProperties);
            AddScriptProperty(settings, Constants.EnterScript, _("IfTrue script"),
            14, new ScriptDefinition(), availableProperties);
        }

        public override void RemoveActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
        }

        public override void AddActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
        }

        /// <summary>
        /// Stateless actions are driven only through ProcessAction.
        /// </summary>
        public override void OnPointChange(ActionBinding actionBinding, NotificationPoint scriptPoint)
        {
            throw new NotSupportedException();
        }
    }
}
