/*
 * Wraps an AECondition in bindable view objects for display. AEViewCondition copies each shown
 * field from its Parent in UpdateInfo, through setters, its own or inherited from AEViewEvent,
 * that raise PropertyChanged only when a value changes. Setting State also recomputes the
 * IsActive, IsAcknowledged and IsActiveUnack flags and then raises StateChanged with the previous
 * state. AEConditionState is a small change-notifying holder of state and severity, rebuilt on
 * each UpdateInfo and pointing back at its owning AEViewCondition.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Valrotia
{
    /// <summary>
    /// A snapshot taken at construction: later changes to the owner's State or Severity are not
    /// copied into it; only a new instance from UpdateInfo reflects them.
    /// </summary>
    public class AEConditionState : INotifyPropertyChanged
    {
        /// <summary>
        /// The condition state flags (AEStateFlags) under the names the OPC UA alarm server uses.
        /// </summary>
        public const int Enabled = AEStateFlags.Enabled;
        public const int Acknowledged = AEStateFlags.Acked;
        public const int Confirmed = AEStateFlags.Confirmed;
        public const int Current = AEStateFlags.Active;
        public const int Suppressed = AEStateFlags.Suppressed;

        private AEStateFlags state;
        private int severity;
        public AEViewCondition Condition; // the AEViewCondition that owns this

        public AEStateFlags State
        {
            get { return state; }
            set
            {
                // object.Equals on the enum compares values, so assigning the current flags again
                // raises nothing.
                if (object.Equals(state, value)) return;
                state = value;
                OnPropertyChanged("State");
            }
        }

        public int Severity
        {
            get { return severity; }
            set
            {
                if (severity == value) return;
                severity = value;
                OnPropertyChanged("Severity");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigning through the properties here raises no events, since no handler can be
        /// subscribed yet.
        /// </summary>
        public AEConditionState(AEViewCondition cond, AEStateFlags state, int severity)
        {
            this.Condition = cond;
            this.State = state;
            this.Severity = severity;
        }


        public virtual void OnPropertyChanged(string propertyName)
        {

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Redeclares INotifyPropertyChanged but uses the PropertyChanged event and OnPropertyChanged
    /// inherited from AEViewEvent, so one event carries notifications from both classes.
    /// </summary>
    public class AEViewCondition : AEViewEvent, INotifyPropertyChanged
    {
        private bool isActiveUnack;
        private bool isActive;
        private bool isAcknowledged;
        private AESubCondition activeSubcondition;
        private int quality;
        private FileTime timeLastAck;
        private FileTime timeLastSubcondActive;
        private FileTime timeLastActive;
        private FileTime timeLastInactive;
        private string acknowledger;
        private string comment;
        private int cookie;
        private ObservableCollection<AESubCondition> subconditions;
        private AEConditionState status;
        private AEStateFlags _State;

        public bool IsActiveUnack
        {
            get { return isActiveUnack; }
            set
            {
                if (isActiveUnack == value)
                    return;
                isActiveUnack = value;
                OnPropertyChanged("IsActiveUnack");
            }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (isActive == value)
                    return;
                isActive = value;
                OnPropertyChanged("IsActive");
            }
        }

        public bool IsAcknowledged
        {
            get { return isAcknowledged; }
            set
            {
                if (isAcknowledged == value)
                    return;
                isAcknowledged = value;
                OnPropertyChanged("IsAcknowledged");
            }
        }

        public AESubCondition ActiveSubcondition
        {
            get { return activeSubcondition; }
            set
            {
                if (object.Equals(activeSubcondition, value)) return;
                activeSubcondition = value;
                OnPropertyChanged("ActiveSubcondition");
            }
        }

        public int Quality
        {
            get { return quality; }
            set
            {
                if (quality == value) return;
                quality = value;
                OnPropertyChanged("Quality");
            }
        }

        public FileTime TimeLastAck
        {
            get { return timeLastAck; }
            set
            {
                if (object.Equals(timeLastAck, value)) return;
                timeLastAck = value;
                OnPropertyChanged("TimeLastAck");
            }
        }

        public FileTime TimeLastSubcondActive
        {
            get { return timeLastSubcondActive; }
            set
            {
                if (object.Equals(timeLastSubcondActive, value)) return;
                timeLastSubcondActive = value;
                OnPropertyChanged("TimeLastSubcondActive");
            }
        }

        public FileTime TimeLastActive
        {
            get { return timeLastActive; }
            set
            {
                if (object.Equals(timeLastActive, value)) return;
                timeLastActive = value;
                OnPropertyChanged("TimeLastActive");
            }
        }

        public FileTime TimeLastInactive
        {
            get { return timeLastInactive; }
            set
            {
                if (object.Equals(timeLastInactive, value)) return;
                timeLastInactive = value;
                OnPropertyChanged("TimeLastInactive");
            }
        }

        public string Acknowledger
        {
            get { return acknowledger; }
            set
            {
                if (string.Equals(acknowledger, value)) return;
                acknowledger = value;
                OnPropertyChanged("Acknowledger");
            }
        }

        public string Comment
        {
            get { return comment; }
            set
            {
                if (string.Equals(comment, value)) return;
                comment = value;
                OnPropertyChanged("Comment");
            }
        }

        public int Cookie
        {
            get { return cookie; }
            set
            {
                if (cookie == value) return;
                cookie = value;
                OnPropertyChanged("Cookie");
            }
        }

        public ObservableCollection<AESubCondition> Subconditions
        {
            get { return subconditions; }
            set
            {
                if (object.Equals(subconditions, value)) return;
                subconditions = value;
                OnPropertyChanged("Subconditions");
            }
        }

        public AEConditionState Status
        {
            get { return status; }
            set
            {
                if (object.Equals(status, value)) return;
                status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Raised with the previous flags, not the new ones; handlers read the new value from the
        /// sender's State.
        /// </summary>
        public event System.EventHandler<AEStateFlags> StateChanged;
        public AEStateFlags State
        {
            get { return _State; }
            set
            {
                if (object.Equals(_State, value))
                    return;

                // The old value is kept because the field is replaced before StateChangeHandler
                // reports the change.
                var oldvalue = this._State;
                _State = value;
                OnPropertyChanged("State");
                StateChangeHandler(oldvalue);
            }
        }

        /// <summary>
        /// The derived flags are updated before StateChanged fires, so its handlers see them
        /// matching the new State. Example: Active|Enabled gives IsActiveUnack true, IsActive true,
        /// IsAcknowledged false; adding Acknowledged, or dropping Enabled, makes IsActiveUnack
        /// false.
        /// </summary>
        private void StateChangeHandler(AEStateFlags oldValue)
        {
            var newValue = this._State;

            IsActiveUnack = newValue.HasFlag(AEStateFlags.Active) && !newValue.HasFlag(AEStateFlags.Acknowledged) &&
                            newValue.HasFlag(AEStateFlags.Enabled);
            IsActive = newValue.HasFlag(AEStateFlags.Active);
            IsAcknowledged = newValue.HasFlag(AEStateFlags.Acknowledged);
            StateChanged?.Invoke(this, oldValue);
        }

        public AECondition Parent;
        private IAlarmViewModel ViewModel;

        /// <summary>
        /// Parent is assigned before UpdateInfo because UpdateInfo reads every value from it; a
        /// null parent makes the constructor throw.
        /// </summary>
        public AEViewCondition(IAlarmViewModel viewmodel, AECondition parent)
        {
            this.Parent = parent;
            this.ViewModel = viewmodel;
            UpdateInfo();
        }

        /// <summary>
        /// Can be called again to refresh from Parent. Setters notify only for values that differ,
        /// except Subconditions and Status, which are new objects on each call and so always
        /// notify.
        /// </summary>
        public void UpdateInfo()
        {
            Acknowledger = Parent.Acknowleger;
            ActiveSubcondition = Parent.ActiveSubcondition;
            Category = Parent.Category;
            CategoryId = Parent.CategoryId;
            Comment = Parent.Comment;
            Cookie = Parent.Cookie;
            EventType = Parent.EventType;
            Message = Parent.Message;
            Name = Parent.Name;
            Quality = Parent.Quality;
            Severity = Parent.Severity;
            Source = Parent.Source;
            // Goes through the State setter, so a changed state also updates the derived flags and
            // raises StateChanged during this refresh.
            State = Parent.State;
            // Copied into a new collection from Parent.Subconditions.Values, so later changes on
            // Parent show only after the next UpdateInfo.
            Subconditions = new ObservableCollection<AESubCondition>(Parent.Subconditions.Values);
            TimeLastAck = Parent.TimeLastAck;
            TimeLastActive = Parent.TimeLastActive;
            TimeLastInactive = Parent.TimeLastInactive;
            TimeLastSubcondActive = Parent.TimeLastSubcondActive;
            TimeEvent = Parent.TimeEvent;
            // Keeps Parent's list reference, so when Parent returns the same list object no
            // Attributes notification is raised, even if its contents changed.
            Attributes = Parent.Attributes;
            // Built last so it captures the State and Severity assigned above.
            Status = new AEConditionState(this, this.State, this.Severity);
        }

        /// <summary>
        /// One name = value pair per line; TimeLastAck, TimeLastInactive, TimeLastSubcondActive,
        /// Subconditions, Attributes and Status are among the properties left out.
        /// </summary>
        public override string ToString()
        {
            var result = new System.Text.StringBuilder();
            result.Append("Acknowledger = " + Acknowledger + "\n");
            result.Append(string.Format("ActiveSubcondition = {0}\n", ActiveSubcondition));
            result.Append(string.Format("Category = {0}\n", Category));
            result.Append(string.Format("CategoryId = {0}\n", CategoryId));
            result.Append("Comment = " + Comment + "\n");
            result.Append(string.Format("Cookie = {0}\n", Cookie));
            result.Append(string.Format("EventType = {0}\n", EventType));
            result.Append("Message = " + Message + "\n");
            result.Append("Name = " + Name + "\n");
            result.Append(string.Format("Quality = {0}\n", Quality));
            result.Append(string.Format("Severity = {0}\n", Severity));
            result.Append(string.Format("Source = {0}\n", Source));
            result.Append(string.Format("State = {0}\n", State));
            result.Append(string.Format("TimeLastActive = {0}\n", TimeLastActive));
            result.Append(string.Format("TimeEvent = {0}\n", TimeEvent));
            return result.ToString();
        }
    }
}
