using System.Collections.Generic;

namespace Valrotia
{
    /// <summary>
    /// A "condition" represents an active condition, such as a fluid
    /// level that exceeds certain threshold.
    /// </summary>
    public class AECondition : AEEvent
    {
        /// <summary>
        /// This is separate from the private Model in AEEvent. The constructor sets only this one,
        /// and Acknowledge and Confirm use it.
        /// </summary>
        public IDataHubAlarmModel Model { get; set; }
        /// <summary>
        /// Condition state flags (Enabled, Active, Acked, NeedAck, BeginAck, Confirmed)
        /// </summary>
        public AEStateFlags State { get; set; }
        /// <summary>
        /// Currently active sub-condition
        /// </summary>
        public AESubCondition ActiveSubcondition { get; set; }
        /// <summary>
        /// Condition Quality
        /// </summary>
        public int Quality { get; set; }
        /// <summary>
        /// As to when the last acknowledgement happened
        /// </summary>
        public FileTime TimeLastAck { get; set; }
        /// <summary>
        /// As to when the last active sub-condition happened
        /// </summary>
        public FileTime TimeLastSubcondActive { get; set; }
        /// <summary>
        /// As to when the last active condition happened
        /// </summary>
        public FileTime TimeLastActive { get; set; }
        /// <summary>
        /// As to when the last inactive condition happened
        /// </summary>
        public FileTime TimeLastInactive { get; set; }
        /// <summary>
        /// Actor (User ID) who last acknowledged
        /// </summary>
        public string Acknowleger { get; set; }
        /// <summary>
        /// Comments set (if any) according to acknowledgement
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Serial number for this condition
        /// </summary>
        public int Cookie { get; set; }
        /// <summary>
        /// Dictionary of subconditions of the active condition
        /// </summary>
        public Dictionary<string, AESubCondition> Subconditions { get; set; }
        /// <summary>
        /// Construct an uninitialized condition.
        /// </summary>
        public AECondition(IDataHubAlarmModel model)
        {
            Model = model;
            // The base constructor has already made Attributes empty.
            Subconditions = new Dictionary<string, AESubCondition>();
        }
        public bool Acknowledge(string actor, string message)
        {
            bool response = false;

            // Only Acked is requested. Confirm passes Acked|Confirmed (4|32 = 36), so confirming
            // also requests acknowledgement.
            response = Model.RequestAck(this, actor, message, AEStateFlags.Acked);

            return response;
        }
        public bool Confirm(string actor, string message)
        {
            bool response = Model.RequestAck(this, actor, message, AEStateFlags.Acked | AEStateFlags.Confirmed);

            return response;
        }

        /// <summary>
        /// Returns a list of items related to a condition
        /// </summary>
        public List<string> GetPointNames()
        {
            List<string> items = new List<string>();

            // One name per area, so Areas and Source must be set. Example: area Root, source
            // CondSource1, condition Cond1 gives "Root.CondSource1.Cond1".
            foreach (AEArea area in Areas)
            {
                items.Add(area.Path + "." + Source.Name + "." + Name);
            }

            return items;
        }
    }
}
