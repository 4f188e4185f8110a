using System.Linq;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Converters;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Client model of an action fired by an event trigger. It bundles the query, table, condition,
    /// connection identity and trigger. Only DataMember members are serialized, and the key case
    /// differs between members: "enabled", "type" and "verbose" are lower case, while the nested
    /// objects keep capitalized names. A rename must match the server exactly.
    /// </summary>
    [DataContract]
    public class ODBCAction :  IEquatable<ODBCAction>, IValidatableObject, INotifyPropertyChanged
    {
        private bool? _Enabled;
        private string _Type;
        private bool? _Verbose;
        private ODBCQueryDef _ODBCQueryDef;
        private ODBCTableDef _ODBCTableDef;
        private Condition _Condition;
        private ODBCIdent _ODBCIdent;
        private EventTrigger _EventTrigger;

        /// <summary>
        /// Initializes a new instance of the <see cref="ODBCAction" /> class.
        /// </summary>
        public ODBCAction()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ODBCAction" /> class.
        /// Initializes a new instance of the <see cref="ODBCAction" />class.
        /// </summary>
        /// <param name="Enabled">Whether or not to enabled this action entry.</param>
        /// <param name="Type">The type of the action (e.g. ODBC or LocalFile etc.).</param>
        /// <param name="Verbose">Whether or not the action should be verbose.</param>
        /// <param name="ODBCQueryDef">ODBCQueryDef.</param>
        /// <param name="ODBCTableDef">ODBCTableDef.</param>
        /// <param name="Condition">Condition.</param>
        /// <param name="ODBCIdent">ODBCIdent.</param>
        /// <param name="EventTrigger">EventTrigger.</param>
        public ODBCAction(bool? Enabled = default(bool?), string Type = default(string), bool? Verbose = default(bool?), ODBCQueryDef ODBCQueryDef = default(ODBCQueryDef), ODBCTableDef ODBCTableDef = default(ODBCTableDef), Condition Condition = default(Condition), ODBCIdent ODBCIdent = default(ODBCIdent), EventTrigger EventTrigger = default(EventTrigger))
        {
            // Setters run their change checks here, but no handler can be attached yet, so no
            // event is observed.
            this.Enabled = Enabled;
            this.Type = Type;
            this.Verbose = Verbose;
            this.ODBCQueryDef = ODBCQueryDef;
            this.ODBCTableDef = ODBCTableDef;
            this.Condition = Condition;
            this.ODBCIdent = ODBCIdent;
            this.EventTrigger = EventTrigger;
        }
        
        /// <summary>
        /// Whether or not to enabled this action entry.
        /// </summary>
        /// <value>Whether or not to enabled this action entry.</value>
        [DataMember(Name="enabled", EmitDefaultValue=false)]
        public bool? Enabled
        {
            get { return _Enabled; }
            set 
            {
                // Two nulls are equal, so null to null raises nothing, while null to true or false
                // raises the event.
                if (!Nullable.Equals(_Enabled, value))
                {
                    _Enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// The type of the action (e.g. ODBC or LocalFile etc.).
        /// </summary>
        /// <value>The type of the action (e.g. ODBC or LocalFile etc.).</value>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type
        {
            get { return _Type; }
            set 
            {
                // Ordinal comparison means a case-only change, such as "ODBC" to "odbc", raises
                // the event, and so does null to an empty string.
                if (!string.Equals(_Type, value, StringComparison.Ordinal))
                {
                    _Type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Whether or not the action should be verbose.
        /// </summary>
        /// <value>Whether or not the action should be verbose.</value>
        [DataMember(Name="verbose", EmitDefaultValue=false)]
        public bool? Verbose
        {
            get { return _Verbose; }
            set 
            {
                if (!Nullable.Equals(_Verbose, value))
                {
                    _Verbose = value;
                    OnPropertyChanged("Verbose");
                }
            }
        }

        /// <summary>
        /// Gets or Sets ODBCQueryDef
        /// </summary>
        [DataMember(Name="ODBCQueryDef", EmitDefaultValue=false)]
        public ODBCQueryDef ODBCQueryDef
        {
            get { return _ODBCQueryDef; }
            set 
            {
                // object.Equals defers to the nested type's Equals. For ODBCIdent that is
                // identity, so assigning any other instance, even one with equal fields, raises
                // the event.
                if (!object.Equals(_ODBCQueryDef, value))
                {
                    _ODBCQueryDef = value;
                    OnPropertyChanged("ODBCQueryDef");
                }
            }
        }

        /// <summary>
        /// Gets or Sets ODBCTableDef
        /// </summary>
        [DataMember(Name="ODBCTableDef", EmitDefaultValue=false)]
        public ODBCTableDef ODBCTableDef
        {
            get { return _ODBCTableDef; }
            set 
            {
                if (!object.Equals(_ODBCTableDef, value))
                {
                    _ODBCTableDef = value;
                    OnPropertyChanged("ODBCTableDef");
                }
            }
        }

        /// <summary>
        /// Gets or Sets Condition
        /// </summary>
        [DataMember(Name="Condition", EmitDefaultValue=false)]
        public Condition Condition
        {
            get { return _Condition; }
            set 
            {
                if (!object.Equals(_Condition, value))
                {
                    _Condition = value;
                    OnPropertyChanged("Condition");
                }
            }
        }

        /// <summary>
        /// Gets or Sets ODBCIdent
        /// </summary>
        [DataMember(Name="ODBCIdent", EmitDefaultValue=false)]
        public ODBCIdent ODBCIdent
        {
            get { return _ODBCIdent; }
            set 
            {
                if (!object.Equals(_ODBCIdent, value))
                {
                    _ODBCIdent = value;
                    OnPropertyChanged("ODBCIdent");
                }
            }
        }

        /// <summary>
        /// Gets or Sets EventTrigger
        /// </summary>
        [DataMember(Name="EventTrigger", EmitDefaultValue=false)]
        public EventTrigger EventTrigger
        {
            get { return _EventTrigger; }
            set 
            {
                if (!object.Equals(_EventTrigger, value))
                {
                    _EventTrigger = value;
                    OnPropertyChanged("EventTrigger");
                }
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ODBCAction {\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  Verbose: ").Append(Verbose).Append("\n");
            // Nested objects print through their own ToString, which can span several lines inside
            // this block.
            sb.Append("  ODBCQueryDef: ").Append(ODBCQueryDef).Append("\n");
            sb.Append("  ODBCTableDef: ").Append(ODBCTableDef).Append("\n");
            sb.Append("  Condition: ").Append(Condition).Append("\n");
            sb.Append("  ODBCIdent: ").Append(ODBCIdent).Append("\n");
            sb.Append("  EventTrigger: ").Append(EventTrigger).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are omitted because EmitDefaultValue is false. Nested objects are
            // written under the same DataMember rules.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A non-ODBCAction or null becomes null here and compares unequal.
            return Equals(obj as ODBCAction);
        }

        /// <summary>
        /// Returns true if ODBCAction instances are equal
        /// </summary>
        /// <param name="other">Instance of ODBCAction to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ODBCAction other)
        {
            if (other == null)
                return false;

            // Equality is object identity, so a Copy() never equals its source.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Identity hash, matching the identity Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Null, primitives, enums and strings pass through unchanged. Any other type needs a
        /// public Copy() resolved through dynamic at run time, or binding throws.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            
            if (type.IsPrimitive || type.IsEnum || type == typeof (string)) 
                return other;

            return (T) ((dynamic) other).Copy();
        }

        /// <summary>
        /// Copies all properties into a new instance
        /// </summary>
        /// <param name="other">Instance to be copied</param>
        public virtual void CopyFrom(ODBCAction other)
        {
            
            // other must not be null. Each line goes through its setter, which raises the event
            // only when the value differs.
            Enabled = CopyProperty(other.Enabled);
            
            Type = CopyProperty(other.Type);
            
            Verbose = CopyProperty(other.Verbose);
            // Nested objects are copied with their own Copy(), so the new action shares none of
            // them with the source, and null stays null.
            ODBCQueryDef = CopyProperty(other.ODBCQueryDef);
            ODBCTableDef = CopyProperty(other.ODBCTableDef);
            Condition = CopyProperty(other.Condition);
            // The connection identity, credentials included, is duplicated into a separate
            // ODBCIdent.
            ODBCIdent = CopyProperty(other.ODBCIdent);
            EventTrigger = CopyProperty(other.EventTrigger);
        }

        /// <summary>
        /// Creates a copy of this instance
        /// </summary>
        public virtual ODBCAction Copy()
        {
            var copy = new ODBCAction();
            // The fresh instance has no subscribers, so events raised while it is filled reach no
            // one.
            copy.CopyFrom(this);
            return copy;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Taking the delegate once keeps a concurrent unsubscribe from turning it null between
            // the check and the call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Nothing is checked, so validation always succeeds.
            yield break;
        }
    }

}
