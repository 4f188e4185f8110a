/*
 * Holds one data hub client record as a data-contract model. It has string fields, an int? Queue
 * and a set of long? values, each kept in a private backing field behind a property whose setter
 * raises PropertyChanged only when the value actually changes. The constructors fill the
 * properties through those setters, and ToString and ToJson render them as text or JSON. Copy
 * builds a new instance and calls CopyFrom, which sends every value through CopyProperty. Equality
 * and hashing come from object, so they work on identity rather than on field values, and
 * validation accepts every instance.
 */
namespace Valrotia.NancyApi.Model
{
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using Newtonsoft.Json;

    /// <summary>
    /// The DataContract attribute, together with the DataMember attributes below, decides which
    /// members a contract serializer or Newtonsoft.Json in ToJson writes and under which names.
    /// Members without DataMember, such as the backing fields and the event, are left out.
    /// </summary>
    [DataContract]
    public class DataHubClient : IEquatable<DataHubClient>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Leaves every property null and attaches no handlers; Copy relies on this constructor
        /// before calling CopyFrom.
        /// </summary>
        public DataHubClient() { }
        /// <summary>
        /// Every argument defaults to null and is assigned through its property setter, so the same
        /// change check runs. No handler can be attached yet, so no PropertyChanged is observed.
        /// The parameter names match the property names, which is why each assignment needs this.
        /// </summary>
        public DataHubClient(string Type = default(string), string ID = default(string), string Username = default(string), int? Queue = default(int?), string Label = default(string), string Status = default(string), long? Sent = default(long?), long? Received = default(long?), long? Created = default(long?), long? Registered = default(long?), long? Unregistered = default(long?), long? Dropped = default(long?), long? Blocked = default(long?), long? Unblocked = default(long?), long? KBytesSent = default(long?), long? KBytesReceived = default(long?), string Description = default(string))
        {
            this.Type = Type;
            this.ID = ID;
            this.Username = Username;
            this.Queue = Queue;
            this.Label = Label;
            this.Status = Status;
            this.Sent = Sent;
            this.Received = Received;
            this.Created = Created;
            this.Registered = Registered;
            this.Unregistered = Unregistered;
            this.Dropped = Dropped;
            this.Blocked = Blocked;
            this.Unblocked = Unblocked;
            this.KBytesSent = KBytesSent;
            this.KBytesReceived = KBytesReceived;
            this.Description = Description;
        }

        /// <summary>
        /// Written only by the Type setter, which is the single place that raises PropertyChanged
        /// for it.
        /// </summary>
        string _Type;
        /// <summary>
        /// EmitDefaultValue = false leaves the member out of serialized output while it is null.
        /// </summary>
        [DataMember(Name = "Type", EmitDefaultValue = false)]
        public string Type
        {
            get
            {
                return _Type;
            }
            set
            {
                // The comparison is ordinal: setting "abc" over "abc" returns early with no event,
                // while "ABC" over "abc" counts as a change and raises PropertyChanged("Type").
                // Null over null is also treated as unchanged.
                if (string.Equals(_Type, value, StringComparison.Ordinal))
                    return;
                _Type = value;
                // The event fires after the field is updated, so a handler that reads Type sees
                // the new value. The name passed must match the property name for listeners that
                // filter on it.
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Follows the same pattern as Type: an ordinal string check guards the event, and null is
        /// omitted from output.
        /// </summary>
        string _ID;
        [DataMember(Name = "ID", EmitDefaultValue = false)]
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                if (string.Equals(_ID, value, StringComparison.Ordinal))
                    return;
                _ID = value;
                OnPropertyChanged("ID");
            }
        }

        string _Username;
        [DataMember(Name = "Username", EmitDefaultValue = false)]
        public string Username
        {
            get
            {
                return _Username;
            }
            set
            {
                if (string.Equals(_Username, value, StringComparison.Ordinal))
                    return;
                _Username = value;
                OnPropertyChanged("Username");
            }
        }

        int? _Queue;
        /// <summary>
        /// For int? the default is null, so 0 is still written and only a missing value is left
        /// out.
        /// </summary>
        [DataMember(Name = "Queue", EmitDefaultValue = false)]
        public int? Queue
        {
            get
            {
                return _Queue;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and otherwise compares the values.
                // Changing null to 0 raises PropertyChanged, while 0 to 0 does not.
                if (Nullable.Equals(_Queue, value))
                    return;
                _Queue = value;
                OnPropertyChanged("Queue");
            }
        }

        string _Label;
        [DataMember(Name = "Label", EmitDefaultValue = false)]
        public string Label
        {
            get
            {
                return _Label;
            }
            set
            {
                if (string.Equals(_Label, value, StringComparison.Ordinal))
                    return;
                _Label = value;
                OnPropertyChanged("Label");
            }
        }

        string _Status;
        [DataMember(Name = "Status", EmitDefaultValue = false)]
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                if (string.Equals(_Status, value, StringComparison.Ordinal))
                    return;
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        long? _Sent;
        /// <summary>
        /// As with Queue, EmitDefaultValue = false removes only null; a value of 0 is still
        /// written.
        /// </summary>
        [DataMember(Name = "Sent", EmitDefaultValue = false)]
        public long? Sent
        {
            get
            {
                return _Sent;
            }
            set
            {
                // The same Nullable.Equals check is used by every long? property below, so
                // assigning the stored value again never raises the event.
                if (Nullable.Equals(_Sent, value))
                    return;
                _Sent = value;
                OnPropertyChanged("Sent");
            }
        }

        long? _Received;
        [DataMember(Name = "Received", EmitDefaultValue = false)]
        public long? Received
        {
            get
            {
                return _Received;
            }
            set
            {
                if (Nullable.Equals(_Received, value))
                    return;
                _Received = value;
                OnPropertyChanged("Received");
            }
        }

        long? _Created;
        [DataMember(Name = "Created", EmitDefaultValue = false)]
        public long? Created
        {
            get
            {
                return _Created;
            }
            set
            {
                if (Nullable.Equals(_Created, value))
                    return;
                _Created = value;
                OnPropertyChanged("Created");
            }
        }

        long? _Registered;
        [DataMember(Name = "Registered", EmitDefaultValue = false)]
        public long? Registered
        {
            get
            {
                return _Registered;
            }
            set
            {
                if (Nullable.Equals(_Registered, value))
                    return;
                _Registered = value;
                OnPropertyChanged("Registered");
            }
        }

        long? _Unregistered;
        [DataMember(Name = "Unregistered", EmitDefaultValue = false)]
        public long? Unregistered
        {
            get
            {
                return _Unregistered;
            }
            set
            {
                if (Nullable.Equals(_Unregistered, value))
                    return;
                _Unregistered = value;
                OnPropertyChanged("Unregistered");
            }
        }

        long? _Dropped;
        [DataMember(Name = "Dropped", EmitDefaultValue = false)]
        public long? Dropped
        {
            get
            {
                return _Dropped;
            }
            set
            {
                if (Nullable.Equals(_Dropped, value))
                    return;
                _Dropped = value;
                OnPropertyChanged("Dropped");
            }
        }

        long? _Blocked;
        [DataMember(Name = "Blocked", EmitDefaultValue = false)]
        public long? Blocked
        {
            get
            {
                return _Blocked;
            }
            set
            {
                if (Nullable.Equals(_Blocked, value))
                    return;
                _Blocked = value;
                OnPropertyChanged("Blocked");
            }
        }

        long? _Unblocked;
        [DataMember(Name = "Unblocked", EmitDefaultValue = false)]
        public long? Unblocked
        {
            get
            {
                return _Unblocked;
            }
            set
            {
                if (Nullable.Equals(_Unblocked, value))
                    return;
                _Unblocked = value;
                OnPropertyChanged("Unblocked");
            }
        }

        long? _KBytesSent;
        [DataMember(Name = "KBytesSent", EmitDefaultValue = false)]
        public long? KBytesSent
        {
            get
            {
                return _KBytesSent;
            }
            set
            {
                if (Nullable.Equals(_KBytesSent, value))
                    return;
                _KBytesSent = value;
                OnPropertyChanged("KBytesSent");
            }
        }

        long? _KBytesReceived;
        [DataMember(Name = "KBytesReceived", EmitDefaultValue = false)]
        public long? KBytesReceived
        {
            get
            {
                return _KBytesReceived;
            }
            set
            {
                if (Nullable.Equals(_KBytesReceived, value))
                    return;
                _KBytesReceived = value;
                OnPropertyChanged("KBytesReceived");
            }
        }

        /// <summary>
        /// The last field in declaration order, and therefore the last one set by the constructor,
        /// CopyFrom and ToString.
        /// </summary>
        string _Description;
        [DataMember(Name = "Description", EmitDefaultValue = false)]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (string.Equals(_Description, value, StringComparison.Ordinal))
                    return;
                _Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Builds a multi-line dump with one "  Name: value" line per property in declaration
        /// order. StringBuilder.Append writes nothing for a null string or an empty nullable, so an
        /// unset field shows as "  Queue: " with nothing after the colon.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class DataHubClient {\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  ID: ").Append(ID).Append("\n");
            sb.Append("  Username: ").Append(Username).Append("\n");
            sb.Append("  Queue: ").Append(Queue).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Sent: ").Append(Sent).Append("\n");
            sb.Append("  Received: ").Append(Received).Append("\n");
            sb.Append("  Created: ").Append(Created).Append("\n");
            sb.Append("  Registered: ").Append(Registered).Append("\n");
            sb.Append("  Unregistered: ").Append(Unregistered).Append("\n");
            sb.Append("  Dropped: ").Append(Dropped).Append("\n");
            sb.Append("  Blocked: ").Append(Blocked).Append("\n");
            sb.Append("  Unblocked: ").Append(Unblocked).Append("\n");
            sb.Append("  KBytesSent: ").Append(KBytesSent).Append("\n");
            sb.Append("  KBytesReceived: ").Append(KBytesReceived).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Serializes with indented formatting. Newtonsoft.Json applies the DataContract and
        /// DataMember attributes, so the JSON uses the DataMember names and omits null properties.
        /// </summary>
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// The cast uses as, so null or an object of another type becomes null and the typed
        /// overload returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as DataHubClient);
        }

        public virtual bool Equals(DataHubClient other)
        {
            if (other == null)
                return false;
            // base is object, so this is reference equality. Two instances with identical field
            // values are equal only when they are the same object, so a result of Copy is never
            // equal to its source.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            // Uses the identity hash from object, which matches the identity-based Equals. Editing
            // properties does not change it, so an instance stays findable in a hash set after it
            // is mutated.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns null as is, and returns primitives, enums and strings unchanged. For any other
        /// type it calls a Copy method at run time through dynamic, which throws if the type has
        /// none. Every property here is a string, int? or long?, so each call returns its argument.
        /// </summary>
        T CopyProperty<T>(T other)
        {
            if (other == null) return other;

            var otherType = other.GetType();
            // For int? and long? values the type checked is int or long, which IsPrimitive
            // accepts.
            if (Nullable.GetUnderlyingType(otherType) != null)
                otherType = Nullable.GetUnderlyingType(otherType);

            if (otherType.IsPrimitive ||
                otherType.IsEnum ||
                otherType == typeof(string))
                return other;

            else
                return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Overwrites every property of this with the matching value from other, in declaration
        /// order and through the setters, so PropertyChanged fires once for each property whose
        /// value differs. other must not be null; reading other.Type would throw
        /// NullReferenceException before anything changes.
        /// </summary>
        public virtual void CopyFrom(DataHubClient other)
        {
            this.Type = CopyProperty<string>(other.Type);
            this.ID = CopyProperty<string>(other.ID);
            this.Username = CopyProperty<string>(other.Username);
            this.Queue = CopyProperty<int?>(other.Queue);
            this.Label = CopyProperty<string>(other.Label);
            this.Status = CopyProperty<string>(other.Status);
            this.Sent = CopyProperty<long?>(other.Sent);
            this.Received = CopyProperty<long?>(other.Received);
            this.Created = CopyProperty<long?>(other.Created);
            this.Registered = CopyProperty<long?>(other.Registered);
            this.Unregistered = CopyProperty<long?>(other.Unregistered);
            this.Dropped = CopyProperty<long?>(other.Dropped);
            this.Blocked = CopyProperty<long?>(other.Blocked);
            this.Unblocked = CopyProperty<long?>(other.Unblocked);
            this.KBytesSent = CopyProperty<long?>(other.KBytesSent);
            this.KBytesReceived = CopyProperty<long?>(other.KBytesReceived);
            this.Description = CopyProperty<string>(other.Description);
        }

        /// <summary>
        /// Returns a separate instance holding the same values. It has no PropertyChanged
        /// subscribers, so the events raised while CopyFrom fills it reach nobody.
        /// </summary>
        public virtual DataHubClient Copy()
        {
            var other = new DataHubClient();
            other.CopyFrom(this);
            return other;
        }

        /// <summary>
        /// Raised with the property name after a setter stores a new value; Copy and CopyFrom never
        /// carry subscribers across.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public and virtual, so callers can raise the event for any name and subclasses can
        /// observe every change.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means a handler removed between the null
            // check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// This explicit IValidatableObject implementation yields no results, so DataAnnotations
        /// validation always reports the model as valid.
        /// </summary>
        IEnumerable<ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
