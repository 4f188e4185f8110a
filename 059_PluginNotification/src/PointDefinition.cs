/*
 * Describes one variable that an action expects: its name, whether it is a trigger, and its type.
 * PointBinding uses that type to convert bound text. Setters raise PropertyChanged only when the
 * value changes, and Copy and Equals cover all three fields.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Plugin_Notification
{
    public class PointDefinition : INotifyPropertyChanged, IEquatable<PointDefinition>
    {
        private string _VariableName;
        private bool _IsTrigger;
        private VariableType _VariableType;

        public string VariableName
        {
            get { return _VariableName; }
            set
            {
                if (string.Equals(_VariableName, value))
                    return;
                _VariableName = value;
                OnPropertyChanged("VariableName");
            }
        }
        public bool IsTrigger
        {
            get { return _IsTrigger; }
            set
            {
                if (_IsTrigger == value)
                    return;
                _IsTrigger = value;
                OnPropertyChanged("IsTrigger");
            }
        }
        public VariableType VariableType
        {
            get { return _VariableType; }
            set
            {
                if (_VariableType == value)
                    return;
                _VariableType = value;
                OnPropertyChanged("VariableType");
            }
        }

        /// <summary>
        /// A new definition is a trigger of type Point until it is set otherwise.
        /// </summary>
        public PointDefinition()
        {
            this.IsTrigger = true;
            this.VariableType = VariableType.Point;
        }

        public event PropertyChangedEventHandler PropertyChanged;


        public void CopyFrom(PointDefinition other)
        {
            this.VariableName = other.VariableName;
            this.IsTrigger = other.IsTrigger;
            this.VariableType = other.VariableType;
        }
        public PointDefinition Copy()
        {
            var newDef = new PointDefinition();
            newDef.CopyFrom(this);
            return newDef;
        }

        /// <summary>
        /// Compares all three fields by value; PointBinding.Equals, by contrast, ignores its
        /// definition.
        /// </summary>
        public bool Equals(PointDefinition other)
        {
            return this.VariableName == other.VariableName
                && this.IsTrigger == other.IsTrigger
                && this.VariableType == other.VariableType;
        }


        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
