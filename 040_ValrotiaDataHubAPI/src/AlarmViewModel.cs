/*
 * Keeps a capped list of alarm events and a list of conditions that still need attention, both
 * filled from the alarm model given to the constructor. The constructor subscribes to the model's
 * EventOccurred and ConditionChanged events. Events go into AddEvent. Condition changes go into
 * UpdateCondition and are then raised again to this object's own ConditionChanged subscribers.
 * Property setters raise PropertyChanged only when the value differs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Valrotia.DataHubAPI
{
    public class AlarmViewModel<PointType> : IAlarmViewModel, INotifyPropertyChanged where PointType : DataPoint, new()
    {
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Event Callers

        /// <summary>
        /// The delegate is copied to a local before the null check, so a subscriber removed between
        /// the check and the call cannot cause a null invocation.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public delegate void ConditionChangedEventHandler(object sender, ConditionChangedEventArgs e);
        public event ConditionChangedEventHandler ConditionChanged;

        private IDataHubAlarmModel AlarmModel;

        #region Data Collections

        private ObservableCollection<AEEvent> _Events;

        public ObservableCollection<AEEvent> Events
        {
            get { return this._Events; }
            set
            {
                // Assigning the collection already held raises no notification.
                if (object.Equals(this._Events, value)) { return; }

                this._Events = value;
                this.OnPropertyChanged("Events");
            }
        }

        private ObservableCollection<AEViewCondition> _ActiveConditions;

        public ObservableCollection<AEViewCondition> ActiveConditions
        {
            get { return this._ActiveConditions; }
            set
            {
                if (object.Equals(this._ActiveConditions, value)) { return; }

                this._ActiveConditions = value;
                this.OnPropertyChanged("ActiveConditions");
            }
        }

        private int _MaxEvents;
        public int MaxEvents
        {
            get { return _MaxEvents; }
            set 
            { 
                if (_MaxEvents == value) { return; }
                _MaxEvents = value;
                OnPropertyChanged("MaxEvents");

                // The event cap only ever rises, up to _MaxEventsLimit, so lowering MaxEvents
                // never shrinks the list. For example, setting 50 and then 20 keeps the cap at 50,
                // and setting 5000 gives 1000.
                if (_HighestMaxEvents < _MaxEvents) { _HighestMaxEvents = _MaxEvents; }
                if (_HighestMaxEvents > _MaxEventsLimit) { _HighestMaxEvents = _MaxEventsLimit; }
            }
        }

        private int _HighestMaxEvents = 10;
        private int _MaxEventsLimit = 1000;

        #endregion

        #region Constructor

        public AlarmViewModel(IDataHubAlarmModel alarmModel)
        {
            // _MaxEvents starts at 0, so this raises PropertyChanged and leaves the cap at its
            // initial 10.
            MaxEvents = 10;
            ActiveConditions = new ObservableCollection<AEViewCondition>();
            Events = new ObservableCollection<AEEvent>();

            AlarmModel = alarmModel;
            // Handlers are attached only after both collections exist, so they never see null
            // lists.
            AlarmModel.EventOccurred += AlarmModel_EventOccurred;
            AlarmModel.ConditionChanged += AlarmModel_ConditionChanged;
        }

        #endregion

        #region Event Handlers

        private void AlarmModel_ConditionChanged(object sender, ConditionChangedEventArgs e)
        {
            UpdateCondition(e.Condition);

            // Make sure the view is also notified
            if (ConditionChanged != null)
            {
                // This is raised after the list is updated, with this view model as sender, so
                // listeners see the current ActiveConditions.
                ConditionChanged(this, e);
            }
        }

        private void AlarmModel_EventOccurred(object sender, EventOccurredEventArgs e)
        {
            // Add the Event to the View list
            AddEvent(e.Event);
        }
        #endregion

        #region View Logic
        
        public void AddEvent(AEEvent newEvent)
        {
            // The loop returns on its first pass. A new event that compares equal to the most
            // recent stored one is dropped, but equal events that are not adjacent are still
            // added.
            while (Events.Count != 0 && Events[Events.Count - 1].CompareTo(newEvent) == 0)
            {
                return;
            }

            // The oldest entries at index 0 are removed until there is room. With a cap of 10 and
            // 10 stored events, one is removed before the append.
            while (Events.Count >= _HighestMaxEvents)
            {
                Events.RemoveAt(0);
            }

            Events.Add(newEvent);
        }

        /// <summary>
        /// A listed view is matched to cond through its Parent using ==. If several match, the
        /// first is used.
        /// </summary>
        public void UpdateCondition(AECondition cond)
        {
            // Does the list already contain this Condition?
            var test = from x in ActiveConditions where (x.Parent == cond) select x;

            // Use the existing element if there is one
            AEViewCondition view = (test.Count() > 0) ? test.First() : null;

            // Make a new one in the list?
            if (view == null)
            {
                // A change for an unlisted condition that is already inactive and acknowledged
                // still creates a view here, and that view is removed again at the end of this
                // call.
                view = new AEViewCondition(this, cond);
                ActiveConditions.Add(view);
            }
            else
            {
                // Otherwise, update the existing one
                view.UpdateInfo();
            }

            // Should the condition be removed from the list?
            if (cond.State.HasFlag(AEConditionState.Active) && !cond.State.HasFlag(AEConditionState.Shelved)) { return; }
            // With the check above, a condition stays listed while it is active and not shelved,
            // or while it is unacknowledged. A shelved, acknowledged condition is removed even if
            // it is active.
            if (cond.State.HasFlag(AEConditionState.Unacknowledged)) { return; }

            // Condition cleared and acknowledged, clear it from the list
            ActiveConditions.Remove(view);
        }

        public void AcknowledgeAll(string actor, string message)
        {
            // Each listed condition's Parent is given the same actor and message. This loop itself
            // does not remove anything from the list.
            foreach (AEViewCondition cond in ActiveConditions)
            {
                cond.Parent.Acknowledge(actor, message);
            }
        }

        #endregion
    }
}
