/*
 * Describes one action binding as a bindable, serializable data object: an identifier, regex,
 * enabled and live flags, arbitrary user data, an ActionDefinition and a collection of
 * PointBinding entries. Setters store a new value and raise PropertyChanged only when it differs
 * from the old one, and ToJson serializes the DataMember properties. Copy builds a blank instance
 * and fills it through CopyFrom. CopyFrom passes values through CopyProperty, which asks object
 * values for their own copies, and rebuilds PointBindings from copies of each item. Equality and
 * hashing use object identity.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Only DataMember properties are serialized; the event, fields and helpers are not.
    /// </summary>
    [DataContract]
    public class ActionBinding :  IEquatable<ActionBinding>, IValidatableObject , System.ComponentModel.INotifyPropertyChanged
    {
        
        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public string Id
        {
            get { return _Id; }
            set
            {
                if (System.String.Equals(_Id, value, System.StringComparison.Ordinal))
                    return;
                _Id = value;
                OnPropertyChanged("Id");
            }
        }
        private  string _Id;

        /// <summary>
        /// Gets or Sets IsRegex
        /// </summary>
        [DataMember(Name="IsRegex", EmitDefaultValue=false)]
        public bool? IsRegex
        {
            get { return _IsRegex; }
            set
            {
                if (System.Nullable.Equals(_IsRegex, value))
                    return;
                _IsRegex = value;
                OnPropertyChanged("IsRegex");
            }
        }
        private  bool? _IsRegex;

        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (System.Nullable.Equals(_IsEnabled, value))
                    return;
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        private  bool? _IsEnabled;

        /// <summary>
        /// Gets or Sets UserData
        /// </summary>
        [DataMember(Name="UserData", EmitDefaultValue=false)]
        public Object UserData
        {
            get { return _UserData; }
            set
            {
                // object.Equals uses the runtime type's Equals override when both values are
                // non-null, so setting UserData to a boxed 5 after a boxed 5 raises nothing. Two
                // distinct objects without an override always count as a change.
                if (object.Equals(_UserData, value))
                    return;
                _UserData = value;
                OnPropertyChanged("UserData");
            }
        }
        private Object _UserData;

        /// <summary>
        /// Gets or Sets IsLive
        /// </summary>
        [DataMember(Name="IsLive", EmitDefaultValue=false)]
        public bool? IsLive
        {
            get { return _IsLive; }
            set
            {
                if (System.Nullable.Equals(_IsLive, value))
                    return;
                _IsLive = value;
                OnPropertyChanged("IsLive");
            }
        }
        private  bool? _IsLive;

        /// <summary>
        /// Gets or Sets Definition
        /// </summary>
        [DataMember(Name="Definition", EmitDefaultValue=false)]
        public ActionDefinition Definition
        {
            get { return _Definition; }
            set
            {
                // Compared with object.Equals, so whether an equal-looking replacement raises
                // Definition depends on how ActionDefinition defines equality.
                if (object.Equals(_Definition, value))
                    return;
                _Definition = value;
                OnPropertyChanged("Definition");
            }
        }
        private  ActionDefinition _Definition;

        /// <summary>
        /// Gets or Sets PointBindings
        /// </summary>
        [DataMember(Name="PointBindings", EmitDefaultValue=false)]
        public ObservableCollection<PointBinding> PointBindings
        {
            get { return _PointBindings; }
            set
            {
                // ObservableCollection does not override Equals, so this is a reference test:
                // assigning a different collection raises PointBindings even if it holds the same
                // items. Adding to or removing from the current collection raises nothing here;
                // such changes arrive through the collection's own CollectionChanged.
                if (object.Equals(_PointBindings, value))
                    return;
                _PointBindings = value;
                OnPropertyChanged("PointBindings");
            }
        }
        private  ObservableCollection<PointBinding> _PointBindings;

        /// <summary>
        /// Create instance of ActionBinding class
        /// </summary>
        public ActionBinding()
        {
        }

        /// <summary>
        /// Create an instance of ActionBinding class.
        /// </summary>
        public ActionBinding(
            string Id = null,
            bool? IsRegex = null,
            bool? IsEnabled = null,
            Object UserData = null,
            bool? IsLive = null,
            ActionDefinition Definition = null,
            ObservableCollection<PointBinding> PointBindings = null
        )
        {
            // Setters run with no subscribers attached yet, so no handler fires; a null
            // PointBindings leaves the field null rather than creating an empty collection.
            this.Id = Id;
            this.IsRegex = IsRegex;
            this.IsEnabled = IsEnabled;
            this.UserData = UserData;
            this.IsLive = IsLive;
            this.Definition = Definition;
            this.PointBindings = PointBindings;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ActionBinding {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  IsRegex: ").Append(IsRegex).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  UserData: ").Append(UserData).Append("\n");
            sb.Append("  IsLive: ").Append(IsLive).Append("\n");
            sb.Append("  Definition: ").Append(Definition).Append("\n");
            // The collection is appended as an object, so its ToString text appears rather than
            // its items.
            sb.Append("  PointBindings: ").Append(PointBindings).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ActionBinding);
        }

        /// <summary>
        /// Returns true if ActionBinding instances are equal
        /// </summary>
        /// <param name="other">Instance of ActionBinding to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ActionBinding other)
        {
            if (other == null)
               return false;
            
            // Compares references through object.Equals, so two bindings with the same Id are
            // still different unless they are one instance.
            return 
base.Equals(other);
        }


        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) type = Nullable.GetUnderlyingType(type);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return other;
            // Definition reaches this branch when it is set, so its runtime type must expose a
            // Copy method that dynamic binding can reach, or a RuntimeBinderException is thrown.
            return (T)((dynamic)other).Copy();
        }
        
        /// <summary>
        /// Make a deep copy of ActionBinding
        /// </summary>
        public virtual void CopyFrom(ActionBinding other)
        {
            this.Id = CopyProperty(other.Id);
            this.IsRegex = CopyProperty(other.IsRegex);
            this.IsEnabled = CopyProperty(other.IsEnabled);
            // UserData is typed object, so the branch depends on its runtime value: a string or
            // boxed number is shared as is, and any other object is copied through its Copy
            // method, which must exist on that type.
            this.UserData = CopyProperty(other.UserData);
            this.IsLive = CopyProperty(other.IsLive);
            this.Definition = CopyProperty(other.Definition);
            // An existing collection is reused rather than replaced, so anyone holding or
            // observing it keeps the same instance and sees the refill. PropertyChanged for
            // PointBindings fires only when the collection was null and is created here.
            var pointBindings = this.PointBindings ?? (this.PointBindings = new ObservableCollection<PointBinding>());
            // Clearing first keeps earlier items from mixing with the copied ones; observers
            // receive a reset notification followed by one add per item.
            pointBindings.Clear();
            // Each item is copied with its own Copy method, so the two bindings share no
            // PointBinding objects. A null source collection leaves this one empty, and a null
            // item throws NullReferenceException.
            if (other.PointBindings != null) foreach(var item in other.PointBindings) pointBindings.Add(item.Copy());
        }

        /// <summary>
        /// Make a deep copy of ActionBinding
        /// </summary>
        public virtual ActionBinding Copy()
        {
            // The new instance has no subscribers and a null PointBindings, so CopyFrom creates a
            // fresh collection for it.
            var copy = new ActionBinding();
            copy.CopyFrom(this);
            return copy;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy of the delegate guards against a handler being removed between the
            // null check and the call.
            var propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Returns no results, so validating an ActionBinding never reports object-level
            // errors.
            yield break;
        }
    }
}
