using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DataHubAPI
{
    public class ConditionChangedEventArgs : EventArgs
    {
        public ConditionChangedEventArgs(AECondition cond)
        {
            Condition = cond;
        }
        /// <summary>
        /// Never set by the model; subscribers should read Condition.State instead.
        /// </summary>
        public AEState State { get; set; }
        public AECondition Condition { get; set; }
    }

    public delegate void ConditionChangedEventHandler(object sender, ConditionChangedEventArgs e);

    /// <summary>
    /// OPC A&E Condition that is defined on a server.  Called "Condition" in the
    /// OPC specification.
    /// </summary>
    public class AECondition : AEEvent
    {
        /// <summary>
        /// Provides access to Status, CMD, Config points from the DataHub tree
        /// when a new condition is defined.
        /// </summary>
        public IDataHubAlarmModel Model { get; set; }
        /// <summary>
        /// State of the condition and attribute settings
        /// </summary>
        public AEStateFlags State { get; set; }
        public AESubCondition ActiveSubcondition { get; set; }
        public int Quality { get; set; }
        public FileTime TimeLastAck { get; set; }
        public FileTime TimeLastSubcondActive { get; set; }
        public FileTime TimeLastActive { get; set; }
        public FileTime TimeLastInactive { get; set; }
        public string Acknowleger { get; set; }
        public string Comment { get; set; }
        public int Cookie { get; set; }
        public Dictionary<string, AESubCondition> Subconditions { get; set; }

        public AECondition(IDataHubAlarmModel model)
        {
            Model = model;
            Subconditions = new Dictionary<string, AESubCondition>();
        }

        /// <summary>
        /// Request that a condition be acknowledged by the alarm server.
        /// Device goes from NEEDACK to ACKED.
        /// This could result in a sequence of subsequent events.
        /// </summary>
        /// <param name="actor"></param>
        /// <param name="message"></param>
        public bool Acknowledge(string actor, string message)
        {
            // Returns false and sends nothing when NeedAck is not set.
            return Model.RequestAck(this, actor, message);
        }
    }
}
