/*
 * Presents an alarm model to the UI. It subscribes to the model's event and condition
 * notifications, keeps a bounded list of recent events, and keeps view wrappers for conditions
 * that are active or still awaiting acknowledgement. Condition updates are passed on through
 * ConditionChanged, and state changes of tracked wrappers through ConditionStateChanged. The
 * setters raise PropertyChanged for binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Valrotia
{
    public class AlarmViewModel<PointType> : IAlarmViewModel, INotifyPropertyChanged
        where PointType : DataPoint, new()
    {
        /// <summary>
        /// _HighestMaxEvents is the cap actually used when trimming Events. It only grows with
        /// MaxEvents, up to _MaxEventsLimit: MaxEvents 50 then 20 keeps the cap at 50, and 5000
        /// gives 1000.
        /// </summary>
        private int _HighestMaxEvents = 10, _MaxEventsLimit = 1000;
        private IDataHubAlarmModel AlarmModel;
        private ObservableCollection<AEEvent> _Events;
        private ObservableCollection<AEViewCondition> _ActiveConditions;
        private int _MaxEvents;

        public AlarmViewModel(IDataHubAlarmModel alarmModel)
        {
            MaxEvents = 10;
            ActiveConditions = new ObservableCollection<AEViewCondition>();
            Events = new ObservableCollection<AEEvent>();
            AlarmModel = alarmModel;
            // The collections are created before subscribing, so handlers never see them null.
            AlarmModel.EventOccurred += AlarmModel_EventOccurred;
            AlarmModel.ConditionChanged += AlarmModel_ConditionChanged;
        }

        public ObservableCollection<AEEvent> Events
        {
            get { return _Events; }
            set
            {
                // Collections compare by reference, so assigning the same instance raises nothing.
                if (object.Equals(_Events, value)) return;

                _Events = value;
                OnPropertyChanged("Events");
            }
        }

        public ObservableCollection<AEViewCondition> ActiveConditions
        {
            get { return _ActiveConditions; }
            set
            {
                if (object.Equals(_ActiveConditions, value)) return;

                _ActiveConditions = value;
                OnPropertyChanged("ActiveConditions");
            }
        }

        public int MaxEvents
        {
            get { return _MaxEvents; }
            set
            {
                if (_MaxEvents == value) return;

                _MaxEvents = value;
                OnPropertyChanged("MaxEvents");
                if (_HighestMaxEvents < _MaxEvents)
                    _HighestMaxEvents = _MaxEvents;
                if (_HighestMaxEvents > _MaxEventsLimit)
                    _HighestMaxEvents = _MaxEventsLimit;
            }
        }

        public event ConditionChangedEventHandler ConditionChanged;
        public event EventHandler<ViewConditionChangedEventArgs> ConditionStateChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        private void AlarmModel_ConditionChanged(object sender, ConditionChangedEventArgs e)
        {
            UpdateCondition(e.Condition);
            ConditionChanged?.Invoke(this, e);
        }

        private void AlarmModel_EventOccurred(object sender, EventOccurredEventArgs e)
        {
            AddEvent(e.Event);
        }

        public void AddEvent(AEEvent newEvent)
        {
            // Returns on the first pass, so only an event equal (by CompareTo) to the newest one
            // is dropped, not earlier duplicates.
            while (Events.Count > 0 && Events[Events.Count - 1].CompareTo(newEvent) == 0)
                return;

            // Removes the oldest events first. With a cap of 10 and 10 stored, one is removed
            // before the add, so Count stays at the cap.
            while (Events.Count >= _HighestMaxEvents)
                Events.RemoveAt(0);
            Events.Add(newEvent);
        }

        public void UpdateCondition(AECondition cond)
        {
            var conditions = ActiveConditions.Where(x => x.Parent == cond);
            // The first wrapper whose Parent == cond, or null when the condition is not tracked
            // yet.
            AEViewCondition conditionViewModel = conditions.Count() > 0 ? conditions.First() : null;

            if (conditionViewModel == null)
            {
                // Add the condition to our list for tracking unacknowledged and/or active conditions
                conditionViewModel = new AEViewCondition(this, cond);
                ActiveConditions.Add(conditionViewModel);
                // Only tracked wrappers forward their state changes, which is why the handler is
                // detached on removal below.
                conditionViewModel.StateChanged += AEViewModel_StateChanged;
            }
            else
                conditionViewModel.UpdateInfo();

            // A condition leaves the list only when it is inactive and either not retained or
            // already acknowledged. An inactive, retained, unacknowledged one stays so it can
            // still be acknowledged. A newly wrapped inactive condition can be added and removed
            // in the same call.
            if (!cond.State.HasFlag(AEStateFlags.Retain) || cond.State.HasFlag(AEStateFlags.Acknowledged))
            {
                // Need to remove the condition once it is no longer active
                if (!cond.State.HasFlag(AEStateFlags.Active))
                {
                    // Condition is no longer active, remove from active alarm view
                    ActiveConditions.Remove(conditionViewModel);
                    conditionViewModel.StateChanged -= AEViewModel_StateChanged;
                }
            }
        }

        private void AEViewModel_StateChanged(object sender, AEStateFlags e)
        {
            // The sender is cast to AEViewCondition. Any other sender type yields event args
            // holding null.
            ConditionStateChanged?.Invoke(this, new ViewConditionChangedEventArgs(sender as AEViewCondition));
        }

        public void AcknowledgeAll(string actor, string message)
        {
            foreach (AEViewCondition condition in ActiveConditions)
                condition.Parent.Acknowledge(actor, message);
        }

        // Create the OnPropertyChanged method to raise the event
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Delegate type of the ConditionChanged event above.
        /// </summary>
        public delegate void ConditionChangedEventHandler(object sender, ConditionChangedEventArgs e);
    }
}
