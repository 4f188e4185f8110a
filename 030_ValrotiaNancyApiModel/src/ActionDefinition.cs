/*
 * ActionDefinition is a serializable model holding an action's identity, enabled flag, type and
 * five collections of nested model objects. Each property setter compares the new value with the
 * stored one and, only when they differ, stores it and raises PropertyChanged. Copy builds a new
 * instance and CopyFrom fills it with a deep copy. Scalars pass through CopyProperty, and each
 * collection is cleared and refilled with Copy() of every source item. Equality and hash codes are
 * reference-based, and validation reports nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Json.NET honours DataContract and DataMember, so ToJson uses these member names.
    /// EmitDefaultValue=false omits properties that are null rather than writing them as null.
    /// </summary>
    [DataContract]
    public class ActionDefinition : IEquatable<ActionDefinition>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionDefinition" /> class.
        /// </summary>
        public ActionDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionDefinition" /> class.
        /// </summary>
        /// <param name="Id">Id.</param>
        /// <param name="IsEnabled">False by default. True for actions that are to be created and enabled i.e. in &#x60;ActionController&#x60;.</param>
        /// <param name="Name">Name.</param>
        /// <param name="ActionType">Action Type.</param>
        /// <param name="Properties">Properties.</param>
        /// <param name="PointDefinitions">PointDefinitions.</param>
        /// <param name="ExamplePointBindings">ExamplePointBindings.</param>
        /// <param name="ActionStates">ActionStates.</param>
        /// <param name="ActionBindings">ActionBindings.</param>
        public ActionDefinition(string Id = null, bool? IsEnabled = null, string Name = null, string ActionType = null, ObservableCollection<SettingsProperty> Properties = null, ObservableCollection<PointDefinition> PointDefinitions = null, ObservableCollection<PointBinding> ExamplePointBindings = null, ObservableCollection<ActionState> ActionStates = null, ObservableCollection<ActionBinding> ActionBindings = null)
        {
            // Arguments go through the property setters, so null arguments are skipped by the
            // change check. Collections are stored by reference, not copied, so the caller and
            // this object share them.
            this.Id = Id;
            this.IsEnabled = IsEnabled;
            this.Name = Name;
            this.ActionType = ActionType;
            this.Properties = Properties;
            this.PointDefinitions = PointDefinitions;
            this.ExamplePointBindings = ExamplePointBindings;
            this.ActionStates = ActionStates;
            this.ActionBindings = ActionBindings;
        }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public string Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // The ordinal comparison is case-sensitive, so "abc" replaced by "ABC" counts as a
                // change and raises PropertyChanged. Null replaced by null returns early without
                // an event.
                if (string.Equals(_Id, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _Id = value;
                OnPropertyChanged("Id");
            }
        }
        private string _Id;

        /// <summary>
        /// False by default. True for actions that are to be created and enabled i.e. in &#x60;ActionController&#x60;.
        /// </summary>
        /// <value>False by default. True for actions that are to be created and enabled i.e. in &#x60;ActionController&#x60;.</value>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                // Nullable.Equals treats null and false as different, so setting false on a fresh
                // instance still raises PropertyChanged.
                if (Nullable.Equals(_IsEnabled, value))
                {
                    return;
                }
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        private bool? _IsEnabled;

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (string.Equals(_Name, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
        private string _Name;

        /// <summary>
        /// Action Type
        /// </summary>
        /// <value>Action Type</value>
        [DataMember(Name="ActionType", EmitDefaultValue=false)]
        public string ActionType
        {
            get
            {
                return _ActionType;
            }
            set
            {
                if (string.Equals(_ActionType, value, System.StringComparison.Ordinal))
                {
                    return;
                }
                _ActionType = value;
                OnPropertyChanged("ActionType");
            }
        }
        private string _ActionType;

        /// <summary>
        /// Gets or Sets Properties
        /// </summary>
        [DataMember(Name="Properties", EmitDefaultValue=false)]
        public ObservableCollection<SettingsProperty> Properties
        {
            get
            {
                return _Properties;
            }
            set
            {
                // ObservableCollection does not override Equals, so this is a reference
                // comparison. A different collection with the same items still counts as a change.
                // Adding to or removing from the current collection raises that collection's
                // CollectionChanged, not this object's PropertyChanged.
                if (object.Equals(_Properties, value))
                {
                    return;
                }
                _Properties = value;
                OnPropertyChanged("Properties");
            }
        }
        private ObservableCollection<SettingsProperty> _Properties;

        /// <summary>
        /// Gets or Sets PointDefinitions
        /// </summary>
        [DataMember(Name="PointDefinitions", EmitDefaultValue=false)]
        public ObservableCollection<PointDefinition> PointDefinitions
        {
            get
            {
                return _PointDefinitions;
            }
            set
            {
                if (object.Equals(_PointDefinitions, value))
                {
                    return;
                }
                _PointDefinitions = value;
                OnPropertyChanged("PointDefinitions");
            }
        }
        private ObservableCollection<PointDefinition> _PointDefinitions;

        /// <summary>
        /// Gets or Sets ExamplePointBindings
        /// </summary>
        [DataMember(Name="ExamplePointBindings", EmitDefaultValue=false)]
        public ObservableCollection<PointBinding> ExamplePointBindings
        {
            get
            {
                return _ExamplePointBindings;
            }
            set
            {
                if (object.Equals(_ExamplePointBindings, value))
                {
                    return;
                }
                _ExamplePointBindings = value;
                OnPropertyChanged("ExamplePointBindings");
            }
        }
        private ObservableCollection<PointBinding> _ExamplePointBindings;

        /// <summary>
        /// Gets or Sets ActionStates
        /// </summary>
        [DataMember(Name="ActionStates", EmitDefaultValue=false)]
        public ObservableCollection<ActionState> ActionStates
        {
            get
            {
                return _ActionStates;
            }
            set
            {
                if (object.Equals(_ActionStates, value))
                {
                    return;
                }
                _ActionStates = value;
                OnPropertyChanged("ActionStates");
            }
        }
        private ObservableCollection<ActionState> _ActionStates;

        /// <summary>
        /// Gets or Sets ActionBindings
        /// </summary>
        [DataMember(Name="ActionBindings", EmitDefaultValue=false)]
        public ObservableCollection<ActionBinding> ActionBindings
        {
            get
            {
                return _ActionBindings;
            }
            set
            {
                if (object.Equals(_ActionBindings, value))
                {
                    return;
                }
                _ActionBindings = value;
                OnPropertyChanged("ActionBindings");
            }
        }
        private ObservableCollection<ActionBinding> _ActionBindings;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // StringBuilder.Append(null) appends nothing, so null properties print as an empty
            // value after the label.
            var sb = new StringBuilder();
            sb.Append("class ActionDefinition {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  ActionType: ").Append(ActionType).Append("\n");
            // Appending a collection writes its ToString(), which is the collection's type name,
            // not its items.
            sb.Append("  Properties: ").Append(Properties).Append("\n");
            sb.Append("  PointDefinitions: ").Append(PointDefinitions).Append("\n");
            sb.Append("  ExamplePointBindings: ").Append(ExamplePointBindings).Append("\n");
            sb.Append("  ActionStates: ").Append(ActionStates).Append("\n");
            sb.Append("  ActionBindings: ").Append(ActionBindings).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // The output is indented, multi-line JSON built from the DataMember names above.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A non-ActionDefinition argument becomes null through the as cast and so compares
            // unequal.
            return Equals(obj as ActionDefinition);
        }

        /// <summary>
        /// Returns true if ActionDefinition instances are equal
        /// </summary>
        /// <param name="other">Instance of ActionDefinition to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ActionDefinition other)
        {
            if (other == null)
                return false;

            // The base is System.Object, so this is reference equality. Two instances with
            // identical contents are unequal, and a Copy() is not Equals to its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // This stays consistent with the reference-based Equals, so hash-based collections
            // treat each instance as distinct.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a value safe to assign into the copy. Null is returned as is, immutable scalar
        /// types are returned unchanged, and any other type is cloned through its own Copy method.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null) {
                return other;
            }

            Type valueType = other.GetType();

            if (Nullable.GetUnderlyingType(valueType) != null)
            {
                valueType = Nullable.GetUnderlyingType(valueType);
            }

            // Primitives, enums and strings cannot be mutated through a shared reference, so
            // returning the same value is a full copy. For example, IsEnabled true arrives boxed
            // as bool, which is primitive, so it comes back as true.
            if (valueType.IsPrimitive || valueType.IsEnum || valueType == typeof(string))
            {
                return other;
            }

            // The Copy method is bound at run time through dynamic. A type with no parameterless
            // Copy makes this throw a RuntimeBinderException. In this class, CopyFrom passes only
            // strings and bool? here, so this line is not reached from it.
            return (T)(other as dynamic).Copy();
        }

        /// <summary>
        /// Overwrites this instance with a deep copy of other, which must not be null because
        /// other.Id is read first. Scalars are assigned through their setters, so PropertyChanged
        /// fires for each one that changes. other should be a different instance: passing this
        /// clears each collection before reading it, leaving all five empty.
        /// </summary>
        public virtual void CopyFrom(ActionDefinition other)
        {
            Id = CopyProperty(other.Id);
            IsEnabled = CopyProperty(other.IsEnabled);
            Name = CopyProperty(other.Name);
            ActionType = CopyProperty(other.ActionType);
            // The existing collection object is reused when present, so handlers subscribed to its
            // CollectionChanged stay attached. Only a null collection is replaced, which raises
            // PropertyChanged for that property.
            if (Properties == null) Properties = new ObservableCollection<SettingsProperty>();
            // Clearing first makes the result mirror the source exactly instead of appending to
            // old contents. For example, three local items and two source items end as two copies.
            Properties.Clear();
            // A null source collection leaves this side as an empty collection, not null. JSON of
            // the copy then contains an empty array where the source omitted the property.
            if (other.Properties != null)
            {
                foreach (var subitem in other.Properties)
                {
                    // Each element is cloned through its own Copy, so later edits to the source
                    // items do not reach this object. A null element in the source throws a
                    // NullReferenceException here.
                    Properties.Add(subitem.Copy());
                }
            }
            if (PointDefinitions == null) PointDefinitions = new ObservableCollection<PointDefinition>();
            PointDefinitions.Clear();
            if (other.PointDefinitions != null)
            {
                foreach (var subitem in other.PointDefinitions)
                {
                    PointDefinitions.Add(subitem.Copy());
                }
            }
            if (ExamplePointBindings == null) ExamplePointBindings = new ObservableCollection<PointBinding>();
            ExamplePointBindings.Clear();
            if (other.ExamplePointBindings != null)
            {
                foreach (var subitem in other.ExamplePointBindings)
                {
                    ExamplePointBindings.Add(subitem.Copy());
                }
            }
            if (ActionStates == null) ActionStates = new ObservableCollection<ActionState>();
            ActionStates.Clear();
            if (other.ActionStates != null)
            {
                foreach (var subitem in other.ActionStates)
                {
                    ActionStates.Add(subitem.Copy());
                }
            }
            if (ActionBindings == null) ActionBindings = new ObservableCollection<ActionBinding>();
            ActionBindings.Clear();
            if (other.ActionBindings != null)
            {
                foreach (var subitem in other.ActionBindings)
                {
                    ActionBindings.Add(subitem.Copy());
                }
            }
        }

        /// <summary>
        /// The new instance starts with no PropertyChanged subscribers, so the events raised during
        /// CopyFrom reach no one. The result holds independent collections but is not Equals to
        /// this object.
        /// </summary>
        public virtual ActionDefinition Copy()
        {
            var newobj = new ActionDefinition();
            newobj.CopyFrom(this);
            return newobj;
        }
    
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. The setters pass their own property names,
        /// which binding clients use to refresh the matching value.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means the null check and the call use the same
            // delegate, even if a handler is removed in between on another thread.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // No rules are checked, so validators such as Validator.TryValidateObject get no
            // results from this method for any field values.
            yield break;
        }
    }
}
