/*
 * Runs an action as a state machine whose current state is stored on the ActionBinding. Each
 * trigger runs three steps in order: exit check, state choice and state entry. The steps pass
 * results through the IsStateLocked and NewState fields, so one instance must not run two triggers
 * at once. A current state with a valid exit condition that does not return true locks the
 * machine, and the choice and entry steps do nothing. Otherwise the first enabled state whose
 * entry condition is true becomes the new state, or no state if none matches. When the state
 * changes, the old state's exit script runs before the new state's entry script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Valrotia;

namespace Plugin_Notification.Processors
{
    [Processor(Id = "Stateful", Name = "Stateful", LicenseKey = "NOT")]
    public class StatefulProcessor : Processor
    {
        /// <summary>
        /// These fields hold one trigger's intermediate results. They are written by the exit and
        /// choice steps and read by the steps after them.
        /// </summary>
        public bool IsStateLocked;
        public ActionState NewState;

        public StatefulProcessor() {}
        public StatefulProcessor(NotificationThread owner) : base(owner) { }

        public override void ProcessAction(ActionBinding actionBinding, NotificationPoint triggerPoint, IList<ScriptVariable> localVariables = null)
        {
            ProcessStateExit(actionBinding, triggerPoint, localVariables);
            ProcessStateChange(actionBinding, triggerPoint, localVariables);
            ProcessStateEntry(actionBinding, triggerPoint, localVariables);
        }
        
        public virtual void ProcessStateExit(ActionBinding actionBinding, NotificationPoint triggerPoint, IList<ScriptVariable> localVariables = null)
        {
            // The lock is cleared at the start of every trigger, so it never carries over from the
            // previous one.
            IsStateLocked = false;
            var currentState = actionBinding.CurrentState;
            if (currentState != null)
            {
                var script = currentState.ExitConditionScript;
                bool onlyGood = currentState.OnlyGoodQuality;
                if (ScriptDefinition.IsValid(script))
                {
                    // A bad-quality trigger returns before the exit condition runs, leaving the
                    // lock off, so state choice still runs.
                    if (onlyGood)
                    {
                        if (!triggerPoint.IsGoodQuality)
                        {
                            return;
                        }
                    }

                    object result = RunExpression(actionBinding, currentState, script, localVariables);
                    // A non-bool result or a failed script counts as false, which also locks the
                    // current state.
                    bool onExitActive = AsBool(result, false, false);
                    if (!onExitActive)
                    {
                        IsStateLocked = true;
                    }
                }
            }
        }

        public virtual void ProcessStateChange(ActionBinding actionBinding, NotificationPoint triggerPoint,
            IList<ScriptVariable> localVariables = null)
        {
            if (!IsStateLocked)
            {
                // choose our state...
                NewState = null;
                // States are tried in list order and the first true condition wins, e.g. if states
                // A and B both match, A is chosen.
                foreach (ActionState state in actionBinding.ActionDefinition.ActionStates.Where(x => x.IsEnabled))
                {
                    // States that require good quality are skipped on a bad-quality trigger.
                    if (state.OnlyGoodQuality && !triggerPoint.IsGoodQuality)
                    {
                        continue; 
                    }
                    object result = RunExpression(actionBinding, state, state.EntryConditionScript, localVariables);
                    bool conditionResult = AsBool(result, false, false);


                    if (conditionResult)
                    {
                        this.NewState = state;
                        break;
                    }
                }
            }
        }

        public virtual void ProcessStateEntry(ActionBinding actionBinding, NotificationPoint triggerPoint,
            IList<ScriptVariable> localVariables = null)
        {
            if (!IsStateLocked)
            {
                // This is a reference comparison: choosing the current state again runs no
                // scripts. Choosing nothing leaves NewState null, which exits the current state
                // and clears it.
                if (NewState != actionBinding.CurrentState)
                {
                    if (actionBinding.CurrentState != null)
                    {
                        // The exit script runs while the old state is still current, before
                        // CurrentState is replaced.
                        RunExpression(actionBinding, actionBinding.CurrentState, actionBinding.CurrentState.ExitScript, localVariables);
                    }

                    actionBinding.CurrentState = NewState;
                    if (NewState != null)
                    {
                        RunExpression(actionBinding, NewState, NewState.EnterScript, localVariables);
                    }
                }
            }
        }


        /// <summary>
        /// This processor has no action-level properties.
        /// </summary>
        public override void AddActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
        }

        public override void RemoveActionProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
        }

        /// <summary>
        /// Sort orders 12 to 15 place the exit condition (13) between the entry condition (12) and
        /// the OnEntry script (14).
        /// </summary>
        public override void AddStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.AddStateProperties(settings, availableProperties);
            AddScriptProperty(settings, Constants.EntryConditionScript, _("Entry condition"),
            12, new ScriptDefinition(), availableProperties);
            AddScriptProperty(settings, Constants.EnterScript, _("OnEntry script"),
            14, new ScriptDefinition(), availableProperties);

            AddScriptProperty(settings, Constants.ExitConditionScript, _("Exit condition"),
                13, new ScriptDefinition(), availableProperties);
            AddScriptProperty(settings, Constants.ExitScript, _("OnExit script"),
            15, new ScriptDefinition(), availableProperties);
        }

        public override void RemoveStateProperties(SettingsList settings, List<SettingsProperty> availableProperties)
        {
            base.RemoveStateProperties(settings, availableProperties);
            this.RemoveProperty(settings, Constants.EntryConditionScript, availableProperties);
            this.RemoveProperty(settings, Constants.EnterScript, availableProperties);

            this.RemoveProperty(settings, Constants.ExitConditionScript, availableProperties);
            this.RemoveProperty(settings, Constants.ExitScript, availableProperties);
        }

        /// <summary>
        /// Stateful actions are driven only through ProcessAction.
        /// </summary>
        public override void OnPointChange(ActionBinding actionBinding, NotificationPoint scriptPoint)
        {
            throw new NotSupportedException();
        }
    }
}
