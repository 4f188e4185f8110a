/*
 * Bindable base for alarm event rows. Every property keeps a private field and, only when the new
 * value differs, stores it and raises PropertyChanged with the property's name through the virtual
 * OnPropertyChanged. Strings compare with the static string.Equals, numbers and EventType with ==,
 * and the other types with object.Equals.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Valrotia
{
    public class AEViewEvent : INotifyPropertyChanged
    {
        private string name;
        private AECategory category;
        private List<AEArea> areas;
        private AESource source;
        private string pointValue;
        private string message;
        private AEEventType eventType;
        private int categoryId;
        private int severity;
        private FileTime timeEvent;
        private List<AEAttribute> attributes;

        /// <summary>
        /// The static string.Equals is ordinal and null-safe, so a change from null to empty or
        /// back counts as a change and notifies.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value)) return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public AECategory Category
        {
            get { return category; }
            set
            {
                if (object.Equals(category, value)) return;
                category = value;
                OnPropertyChanged("Category");
            }
        }

        /// <summary>
        /// Lists compare by reference, so assigning a new list with equal contents still notifies,
        /// while editing the current list in place raises nothing.
        /// </summary>
        public List<AEArea> Areas
        {
            get { return areas; }
            set
            {
                if (object.Equals(areas, value)) return;
                areas = value;
                OnPropertyChanged("Areas");
            }
        }

        public AESource Source
        {
            get { return source; }
            set
            {
                if (object.Equals(source, value)) return;
                source = value;
                OnPropertyChanged("Source");
            }
        }

        public string PointValue
        {
            get { return pointValue; }
            set
            {
                if (string.Equals(pointValue, value)) return;
                pointValue = value;
                OnPropertyChanged("PointValue");
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                if (string.Equals(message, value)) return;
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public AEEventType EventType
        {
            get { return eventType; }
            set
            {
                if (eventType == value) return;
                eventType = value;
                OnPropertyChanged("EventType");
            }
        }

        public int CategoryId
        {
            get { return categoryId; }
            set
            {
                if (categoryId == value) return;
                categoryId = value;
                OnPropertyChanged("CategoryId");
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

        public FileTime TimeEvent
        {
            get { return timeEvent; }
            set
            {
                if (object.Equals(timeEvent, value)) return;
                timeEvent = value;
                OnPropertyChanged("TimeEvent");
            }
        }
        /// <summary>
        /// AEViewCondition.UpdateInfo assigns its parent's list here, so this check compares list
        /// identity, not contents.
        /// </summary>
        public List<AEAttribute> Attributes
        {
            get { return attributes; }
            set
            {
                if (object.Equals(attributes, value)) return;
                attributes = value;
                OnPropertyChanged("Attributes");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Virtual so derived classes can extend notification; when nothing has subscribed, the
        /// change passes silently.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
