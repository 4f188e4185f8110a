/*
 * Holds one subcondition (state) of an alarm condition and notifies listeners through
 * PropertyChanged when a property actually changes. Each setter compares the old and new values
 * first, so assigning the same value raises nothing. ToString writes name, description, definition
 * and severity as the four-element record that AEConditionStatus.ParseToConfiguration reads back.
 * State, Expression, TimeLastActive and Category are not part of that record.
 */
namespace Valrotia
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public class AESubCondition : INotifyPropertyChanged
    {
        private int state;
        private string name;
        private string description;
        private string definition;
        private string expression;
        private int severity;
        private FileTime timeLastActive;
        private AECategory category;

        public event PropertyChangedEventHandler PropertyChanged;

        public int State
        {
            get
            {
                return this.state;
            }
            set
            {
                if (this.state != value)
                {
                    this.state = value;
                    this.OnPropertyChanged("State");
                }
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Ordinal comparison means a change of letter case counts as a change and raises
                // the event; null to null does not.
                if (!string.Equals(this.name, value, StringComparison.Ordinal))
                {
                    this.name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                if (!string.Equals(this.description, value, StringComparison.Ordinal))
                {
                    this.description = value;
                    this.OnPropertyChanged("Description");
                }
            }
        }

        public string Definition
        {
            get
            {
                return this.definition;
            }
            set
            {
                if (!string.Equals(this.definition, value, StringComparison.Ordinal))
                {
                    this.definition = value;
                    this.OnPropertyChanged("Definition");
                }
            }
        }

        public string Expression
        {
            get
            {
                return this.expression;
            }
            set
            {
                if (!string.Equals(this.expression, value, StringComparison.Ordinal))
                {
                    this.expression = value;
                    this.OnPropertyChanged("Expression");
                }
            }
        }

        public int Severity
        {
            get
            {
                return this.severity;
            }
            set
            {
                if (this.severity != value)
                {
                    this.severity = value;
                    this.OnPropertyChanged("Severity");
                }
            }
        }

        public FileTime TimeLastActive
        {
            get
            {
                return this.timeLastActive;
            }
            set
            {
                // object.Equals treats two nulls as equal and otherwise uses the value's own
                // Equals. A different FileTime instance therefore raises the event unless FileTime
                // overrides equality.
                if (!object.Equals(this.timeLastActive, value))
                {
                    this.timeLastActive = value;
                    this.OnPropertyChanged("TimeLastActive");
                }
            }
        }

        public AECategory Category
        {
            get
            {
                return this.category;
            }
            set
            {
                // AECategory does not override Equals, so only a different object, not one with
                // the same name, counts as a change.
                if (!object.Equals(this.category, value))
                {
                    this.category = value;
                    this.OnPropertyChanged("Category");
                }
            }
        }

        public AESubCondition()
        {
        }

        public override string ToString()
        {
            string str = LispString.EscapedString(this.Name, true, true);
            string str2 = LispString.EscapedString(this.Description, true, true);
            string str3 = LispString.EscapedString(this.Definition, true, true);

            // Severity is written as a bare integer, while the three text fields are escaped.
            return string.Format("({0} {1} {2} {3})", new object[] { str, str2, str3, this.Severity });
        }

        public virtual void OnPropertyChanged(string propertyName)
        {

            // The handler is copied to a local first, so a listener removed between the null check
            // and the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
