/*
 * Holds one state of an action as a settings list. The name, the four scripts and the
 * OnlyGoodQuality option are all read from Properties through typed accessors. GetScript turns a
 * stored property into a ScriptDefinition on first read and keeps its text matched to the property
 * value. ActionTypeChanged rebuilds the property set for a new processor type. It lets every known
 * processor strip its properties first, and then the chosen processor adds its own.
 */
using Valrotia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Plugin_Notification
{
    public class ActionState : INotifyPropertyChanged, IEquatable<ActionState>
    {
        private SettingsList _Properties;
        private bool _IsEnabled;


        /// <summary>
        /// The accessors store nothing themselves, so replacing the whole list raises change events
        /// for each of them.
        /// </summary>
        [XmlElement(ElementName = "Property")]
        public SettingsList Properties
        {
            get { return _Properties; }
            set
            {
                if (object.Equals(_Properties, value))
                    return;
                _Properties = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("ExitConditionScript");
                OnPropertyChanged("EntryConditionScript");
                OnPropertyChanged("EnterScript");
                OnPropertyChanged("ExitScript");
                OnPropertyChanged("OnlyGoodQuality");
                OnPropertyChanged("Item");
                OnPropertyChanged("Properties");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (_IsEnabled == value)
                    return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public ActionState()
        {
            IsEnabled = true;

            // create
            this.Properties = new SettingsList();
        }

        /// <summary>
        /// Each listed processor type is created through its parameterless constructor only to edit
        /// Properties, and is disposed right after. All of them remove their properties first and
        /// gather what was taken out in removed; the new type then adds its own, given that list.
        /// An actionType matching no Id leaves Properties unchanged.
        /// </summary>
        public void ActionTypeChanged(string actionType)
        {
            var processor = NotificationConfig.ProcessorList.FirstOrDefault(x => x.Id == actionType);
            if (processor != null)
            {
                var removed = new List<SettingsProperty>();
                var newProcessor = Activator.CreateInstance(processor.Type) as Processors.Processor;

                foreach (var p in NotificationConfig.ProcessorList)
                {
                    var pr = Activator.CreateInstance(p.Type) as Processors.Processor;
                    pr.RemoveStateProperties(this.Properties, removed);
                    pr.Dispose();
                }

                newProcessor.AddStateProperties(this.Properties, removed);
                newProcessor.Dispose();
            }

        }

        /// <summary>
        /// The comparison is order-sensitive: properties must match one by one in the same
        /// sequence.
        /// </summary>
        public bool Equals(ActionState other)
        {
            return Properties.SequenceEqual(other.Properties)
                && IsEnabled == other.IsEnabled;
        }


        public void CopyFrom(ActionState other)
        {
            IsEnabled = other.IsEnabled;
            Properties.CopyFrom(other.Properties);
        }
        public ActionState Copy()
        {
            var newT = new ActionState();
            newT.CopyFrom(this);
            return newT;
        }

        /// <summary>
        /// Returns null when Properties has no entry for name. Otherwise a raw value that is not a
        /// ScriptDefinition is replaced by one built from the property text, so later reads reuse
        /// that object. The script is reset whenever its text differs from the property value, and
        /// an empty label is filled from the property. Reading a script can therefore change the
        /// stored raw value.
        /// </summary>
        public ScriptDefinition GetScript(string name)
        {
            ScriptDefinition def = null;
            var prop = Properties[name];
            if (prop != null)
            {
                if (!(prop.RawValue is ScriptDefinition))
                {
                    prop.RawValue = new ScriptDefinition { ScriptText = prop.Value };
                }

                def = prop.RawValue as ScriptDefinition;
                if (def != null)
                {
                    //make sure the script is up-to-date
                    if (def.ScriptText != prop.Value)
                        def.SetScript(null, prop.Value);

                    //set the label if it's not currently specified
                    if (string.IsNullOrEmpty(def.Label))
                        def.Label = prop.Label;
                }
            }

            return def;
        }


        [XmlIgnore]
        public string Name
        {
            get { return this.Properties[Constants.Name].Value; }
            set
            {
                if (string.Equals(Name, value))
                    return;
                this.Properties.Set(Constants.Name, value);
                OnPropertyChanged("Name");
            }
        }

        [XmlIgnore]
        public ScriptDefinition ExitConditionScript
        {
            get { return GetScript(Constants.ExitConditionScript); }
            set
            {
                // ScriptDefinition implements only IEquatable and does not override
                // Equals(object), so object.Equals compares references here. A different instance
                // with the same text is still stored and still raises the event.
                if (object.Equals(ExitConditionScript, value))
                    return;
                this.Properties.Set(Constants.ExitConditionScript, value);
                OnPropertyChanged("ExitConditionScript");
            }
        }

        [XmlIgnore]
        public ScriptDefinition EntryConditionScript
        {
            get { return GetScript(Constants.EntryConditionScript); }
            set
            {
                if (object.Equals(EntryConditionScript, value))
                    return;
                this.Properties.Set(Constants.EntryConditionScript, value);
                OnPropertyChanged("EntryConditionScript");
            }
        }

        [XmlIgnore]
        public ScriptDefinition EnterScript
        {
            get { return GetScript(Constants.EnterScript); }
            set
            {
                if (object.Equals(EnterScript, value))
                    return;
                this.Properties.Set(Constants.EnterScript, value);
                OnPropertyChanged("EnterScript");
            }
        }

        [XmlIgnore]
        public ScriptDefinition ExitScript
        {
            get { return GetScript(Constants.ExitScript); }
            set
            {
                if (object.Equals(ExitScript, value))
                    return;
                this.Properties.Set(Constants.ExitScript, value);
                OnPropertyChanged("ExitScript");
            }
        }

        /// <summary>
        /// This property has no setter, so its change event arrives only when the whole Properties
        /// list is replaced.
        /// </summary>
        [XmlIgnore]
        public bool OnlyGoodQuality
        {
            get { return this.Properties.GetBool("OnlyGoodQuality"); }
        }

        /// <summary>
        /// Gives raw access to any property by name. Writes go through SetValue and raise no
        /// PropertyChanged on this state.
        /// </summary>
        public object this[string propName]
        {
            get { return Properties[propName].RawValue; }
            set { Properties[propName].SetValue(value); }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
