/*
 * Pairs a template name with an action definition, and raises PropertyChanged when either is set
 * to a different value.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Plugin_Notification
{
    public class ActionTemplate : INotifyPropertyChanged, IEquatable<ActionTemplate>
    {
        private string _TemplateName;
        private ActionDefinition _ActionDefinition;

        public event PropertyChangedEventHandler PropertyChanged;

        public string TemplateName
        {
            get { return _TemplateName; }
            set
            {
                if (string.Equals(_TemplateName, value))
                    return;
                _TemplateName = value;
                OnPropertyChanged("TemplateName");
            }
        }

        public ActionDefinition ActionDefinition
        {
            get { return _ActionDefinition; }
            set
            {
                if (object.Equals(_ActionDefinition, value))
                    return;
                _ActionDefinition = value;
                OnPropertyChanged("ActionDefinition");
            }
        }



        public ActionTemplate()
        {
        }


        /// <summary>
        /// Names are compared by value, and the comparison of definitions is delegated to
        /// ActionDefinition.Equals, so this template's definition must be non-null.
        /// </summary>
        public bool Equals(ActionTemplate other)
        {
            return this.TemplateName == other.TemplateName
                && this.ActionDefinition.Equals(other.ActionDefinition);
        }



        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
