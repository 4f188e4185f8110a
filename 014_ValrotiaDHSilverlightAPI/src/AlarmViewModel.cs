using System.Collections.ObjectModel;
using System.Linq;

namespace Valrotia.DHSilverlightAPI
{
    /// <summary>
    /// What an alarm list shows of one DataHubAlarmModel: the conditions that are active or wait
    /// for an acknowledgement, and the latest events (at most MaxEvents).
    /// </summary>
    public class AlarmViewModel
    {
        public delegate void ConditionChangedEventHandler(object sender, ConditionChangedEventArgs e);

        public event ConditionChangedEventHandler ConditionChanged;

        private readonly DataHubAlarmModel AlarmModel;

        public ObservableCollection<AEViewCondition> ActiveConditions { get; private set; }

        public ObservableCollection<AEEvent> Events { get; private set; }

        public int MaxEvents { get; set; }

        public AlarmViewModel(DataHubAlarmModel alarmModel)
        {
            MaxEvents = 10;
            ActiveConditions = new ObservableCollection<AEViewCondition>();
            Events = new ObservableCollection<AEEvent>();
            AlarmModel = alarmModel;
            AlarmModel.EventOccurred += (sender, e) => AddEvent(e.Event);
            AlarmModel.ConditionChanged += AlarmModel_ConditionChanged;
        }

        private void AlarmModel_ConditionChanged(object sender, ConditionChangedEventArgs e)
        {
            UpdateCondition(e.Condition);
            if (ConditionChanged != null)
            {
                ConditionChanged(this, e);
            }
        }

        /// <summary>
        /// Adds the event unless it repeats the last one, dropping the oldest beyond MaxEvents.
        /// </summary>
        public void AddEvent(AEEvent newEvent)
        {
            if (Events.Count != 0 && Events[Events.Count - 1].CompareTo(newEvent) == 0)
            {
                return;
            }
            while (Events.Count >= MaxEvents && Events.Count > 0)
            {
                Events.RemoveAt(0);
            }
            Events.Add(newEvent);
        }

        /// <summary>
        /// Shows the condition while it is active or needs an acknowledgement, and takes it out
        /// once it is neither.
        /// </summary>
        public void UpdateCondition(AECondition cond)
        {
            AEViewCondition view = ActiveConditions.FirstOrDefault(x => x.Parent == cond);
            if (view == null)
            {
                view = new AEViewCondition(this, cond);
                ActiveConditions.Add(view);
            }
            else
            {
                view.UpdateInfo();
            }
            if (!cond.State.HasFlag(AEStateFlags.Active) && !cond.State.HasFlag(AEStateFlags.NeedAck))
            {
                ActiveConditions.Remove(view);
            }
        }

        public void AcknowledgeAll(string actor, string message)
        {
            foreach (AEViewCondition cond in ActiveConditions.ToList())
            {
                cond.Parent.Acknowledge(actor, message);
            }
        }
    }
}
