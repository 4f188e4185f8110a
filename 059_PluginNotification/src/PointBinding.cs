/*
 * Binds one action variable, matched by VariableName, to a text value and converts that text into
 * a typed value on demand. The variable's PointDefinition decides the conversion: a point looked
 * up on the owner thread, a double, a long or the text itself. Both the resolved definition and
 * the converted value are cached, and changing StringValue clears only the value cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Plugin_Notification
{
    public class PointBinding : INotifyPropertyChanged, IEquatable<PointBinding>
    {
        private PointDefinition _Definition;
        private object _Value;
        private string _StringValue;
        private string _VariableName;
        private bool _IsRegex;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The definition is resolved at runtime through GetDefinition and left out of XML.
        /// StringValue, VariableName and IsRegex are what gets serialized.
        /// </summary>
        [XmlIgnore]
        public PointDefinition Definition
        {
            get { return _Definition; }
            set
            {
                if (object.Equals(_Definition, value))
                    return;
                _Definition = value;
                OnPropertyChanged("Definition");
            }
        }

        public string StringValue
        {
            get { return _StringValue; }
            set
            {
                if (string.Equals(_StringValue, value))
                    return;
                _StringValue = value;
                OnPropertyChanged("StringValue");
                // The cache is cleared after the event, so both GetValue overloads convert the new
                // text on their next call. Changing VariableName or Definition leaves any cached
                // value in place.
                this._Value = null; //clear cached value
            }
        }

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

        public bool IsRegex
        {
            get { return _IsRegex; }
            set
            {
                if (_IsRegex == value)
                    return;
                _IsRegex = value;
                OnPropertyChanged("IsRegex");
            }
        }



        public PointBinding()
        {
        }



        /// <summary>
        /// Definition is shared with the source, not duplicated. StringValue goes through its
        /// setter, so the cached value is cleared unless both texts are already equal.
        /// </summary>
        public void CopyFrom(PointBinding other)
        {
            //push
            this.StringValue = other.StringValue;
            this.VariableName = other.VariableName;
            this.IsRegex = other.IsRegex;
            this.Definition = other.Definition;
        }
        public PointBinding Copy()
        {
            var newT = new PointBinding();
            newT.CopyFrom(this);
            return newT;
        }

        /// <summary>
        /// The list is searched only while Definition is null, and the first match by VariableName
        /// is kept. No match leaves Definition null, so the search repeats on the next call.
        /// </summary>
        public PointDefinition GetDefinition(IList<PointDefinition> definitions)
        {
            if (this.Definition == null)
                this.Definition = definitions.FirstOrDefault(x => x.VariableName == VariableName);
            return this.Definition;
        }

        /// <summary>
        /// A null StringValue always yields null; otherwise a cached value is returned as it is. If
        /// nothing is cached, the text is converted by the type of the variable's definition, and a
        /// failed conversion leaves the cache empty, so it is retried on the next call. For
        /// example, a Double variable with "2.5" caches 2.5, "abc" returns null, and an Integer
        /// variable with "42" caches 42 as a long.
        /// </summary>
        public object GetValue(ActionBinding actionBinding, Valrotia.ThreadClass ownerThread)
        {
            if (StringValue == null)
                _Value = null;
            else if (_Value == null)
            {
                var definition = GetDefinition(actionBinding.ActionDefinition.PointDefinitions);
                if (definition != null)
                {
                    switch (definition.VariableType)
                    {
                        case VariableType.Point:
                            // Empty text is never looked up, and a point that is not found is not
                            // cached.
                            if (!string.IsNullOrEmpty(StringValue))
                            {
                                var point = ownerThread.LookupExistingPoint(StringValue);
                                if (point != null)
                                    _Value = point;
                            }
                            break;
                        case VariableType.Double:
                            double outDouble;
                            if (double.TryParse(StringValue, out outDouble))
                                _Value = outDouble;
                            break;
                        case VariableType.Integer:
                            long outLong;
                            if (long.TryParse(StringValue, out outLong))
                                _Value = outLong;
                            break;
                        case VariableType.String:
                            _Value = StringValue;
                            break;
                    }
                }
            }
            return _Value;
        }
        /// <summary>
        /// Only an already assigned Definition is used, and this overload never searches for one,
        /// so it returns null until Definition is set. It uses Parse instead of TryParse, so text
        /// that is not a number throws instead of returning null.
        /// </summary>
        public object GetValue(Valrotia.ThreadClass ownerThread)
        {
            if (_Value == null && Definition != null)
            {
                switch (Definition.VariableType)
                {
                    case VariableType.Point:
                        var point = ownerThread.LookupExistingPoint(StringValue);
                        if (point != null)
                            _Value = point;
                        break;
                    case VariableType.Double:
                        _Value = double.Parse(StringValue);
                        break;
                    case VariableType.Integer:
                        _Value = long.Parse(StringValue);
                        break;
                    case VariableType.String:
                        _Value = StringValue;
                        break;
                }
            }
            return _Value;
        }

        /// <summary>
        /// Definition and the cached value are ignored.
        /// </summary>
        public bool Equals(PointBinding other)
        {
            return this.StringValue == other.StringValue
                && this.VariableName == other.VariableName
                && this.IsRegex == other.IsRegex;
        }
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
