/*
 * Holds one subcondition's settings and raises PropertyChanged with the property's name whenever a
 * setter stores a different value, so bound views refresh only on real changes.
 */
using System;
using System.ComponentModel;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Template for possible conditions applied to a source.
    /// Defines a calculation to test whether the condition should
    /// raise an event on this source The event can be acknowledged
    /// by a human or another program.
    /// </summary>
    public class AESubCondition : INotifyPropertyChanged
    {
        /// <summary>
        /// State = (ACTIVE | INACTIVE) logically.. to match the condition
        /// containing this subcondition 
        /// </summary>
        public int State
        {
            get { return state; }
            set
            {
                // Equal values return early, so re-assigning the same state raises no
                // notification.
                if (state == value)
                    return;
                state = value;
                OnPropertyChanged("State");
            }
        }

        public string Name
        {
            get { return name; }
            set
            {
                // Ordinal comparison treats strings that differ only by case as changes; two nulls
                // count as equal.
                if (string.Equals(name, value, StringComparison.Ordinal)) return;
                    name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal)) return;
                description = value;
                OnPropertyChanged("Description");
            }
        }

        public string Definition
        {
            get { return definition; }
            set
            {
                if (string.Equals(definition, value, StringComparison.Ordinal)) return;
                definition = value;
                OnPropertyChanged("Definition");
            }
        }

        public string Expression
        {
            get { return expression; }
            set
            {
                if (string.Equals(expression, value, StringComparison.Ordinal)) return;
                expression = value;
                OnPropertyChanged("Expression");
            }
        }

        public int Severity
        {
            get { return severity; }
            set
            {
                if (severity == value)
                    return;
                severity = value;
                OnPropertyChanged("Severity");
            }
        }

        public FileTime TimeLastActive
        {
            get { return timeLastActive; }
            set
            {
                // FileTime does not override Equals, so this compares references: a new FileTime
                // with the same ticks still counts as a change and notifies.
                if (Object.Equals(timeLastActive,value)) return;
                timeLastActive = value;
                OnPropertyChanged("TimeLastActive");
            }
        }

        public AECategory Category
        {
            get { return category; }
            set
            {
                // AECategory does not override Equals, so only assigning a different instance
                // notifies.
                if (Object.Equals(category, value)) return;
                category = value;
                OnPropertyChanged("Category");
            }
        }

        int state;
        string name;
        string description;
        string definition;
        string expression; // Possible null or NAME-NOT-FOUND
        int severity;
        FileTime timeLastActive;
        private AECategory category;

        /// <summary>
        /// Every field starts at its default: zero state and severity, and null strings, time and
        /// category.
        /// </summary>
        public AESubCondition()
		{
		}

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This is virtual so a derived class can intercept every change notification.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a subscriber removed by another thread between
            // the null check and the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
