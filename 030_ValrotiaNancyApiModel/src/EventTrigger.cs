using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using RestSharp;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Event to be inserted into Event Log.
    /// </summary>
    [DataContract]
    public partial class EventTrigger :  IEquatable<EventTrigger>, IValidatableObject, INotifyPropertyChanged
    {
        // Backing variables
        private string _Type;
        /// <summary>
        /// Same null-as-unset convention: with EmitDefaultValue=false a null member is omitted from
        /// the JSON, while 0 or an empty string is written. The keys are the lowercase DataMember
        /// names ("type", "point", "deadband" and so on). The C# names can change without affecting
        /// the JSON; the Name values cannot.
        /// </summary>
        private string _Point;
        private double? _Deadband;
        private double? _Repeatrate;
        private double? _Delaysecs;
        private string _Years;
        private string _Months;
        private string _Days;
        private string _Hours;
        private string _Minutes;
        private string _Seconds;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventTrigger" /> class.
        /// </summary>
        public EventTrigger() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventTrigger" /> class.
        /// </summary>
        /// <param name="Type">High or low trigger; controls how `Deadband` is treated (required; one of `high` or `low`; case insensitive).</param>
        /// <param name="Point">Name of point (required).</param>
        /// <param name="Deadband">Trigger deadband; in high/low mode the added/removed deadband (for a high/low setpoint) to prevent multiple signaling; in scheduled mode the time in seconds before the start time uses `month/day/hour/minute/second`) of the item (default to 0).</param>
        /// <param name="Repeatrate">Rate in seconds at which this event will be triggered. No more frequent trigger of the same event can occur before this rate expires (even if the point state has changed back), inhibiting multiple signaling of the same event. Default to 0.</param>
        /// <param name="Delaysecs">Number of scans to be run toward the end of `delaySecs` to eliminate any conditions that might be caused by this (point) reset condition. Default to 0.</param>
        /// <param name="Years">Comma separated list of numbers or ranges (or empty) of years to which triggering is restricted (default empty; eg: 2012,2015-2020); only populated if trigger type is scheduled/schedule.</param>
        /// <param name="Months">Comma separated list of numbers or ranges (or empty) of months to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule.</param>
        /// <param name="Days">Comma separated list of numbers or ranges (or empty) of the days of the month to which triggering is restricted (default empty; eg: 1,3-7 or 1,28-L* (to refer to the 28th *L*ast day of the month, 0-L is the last day)); only populated if trigger type is scheduled/schedule.</param>
        /// <param name="Hours">Comma separated list of numbers or ranges (or empty) of the hours in a timezone local day to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule.</param>
        /// <param name="Minutes">Comma separated list of numbers or ranges (or empty) of the minutes to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule.</param>
        /// <param name="Seconds">Comma separated list of numbers or ranges (or empty) of the seconds to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule.</param>
        public EventTrigger(string Type = null, string Point = null, double? Deadband = null, double? Repeatrate = null, double? Delaysecs = null, string Years = null, string Months = null, string Days = null, string Hours = null, string Minutes = null, string Seconds = null)
        {
            // Each assignment goes through its setter, so each non-null argument raises
            // PropertyChanged. No handler can be subscribed yet, so only an override of
            // OnPropertyChanged in a derived class would observe these calls.
            this.Type = Type;
            this.Point = Point;
            this.Deadband = Deadband;
            this.Repeatrate = Repeatrate;
            this.Delaysecs = Delaysecs;
            this.Years = Years;
            this.Months = Months;
            this.Days = Days;
            this.Hours = Hours;
            this.Minutes = Minutes;
            this.Seconds = Seconds;
        }
        
        /// <summary>
        /// High or low trigger; controls how `Deadband` is treated (required; one of `high` or `low`; case insensitive)
        /// </summary>
        /// <value>High or low trigger; controls how `Deadband` is treated (required; one of `high` or `low`; case insensitive)</value>
        [DataMember(Name="type", EmitDefaultValue=false)]
        public string Type
        {
            get { return _Type; }
            set
            {
                // The comparison is ordinal and case-sensitive, so changing "high" to "High"
                // raises PropertyChanged even though the description calls the value case
                // insensitive. No value check is made here; any string, including one other than
                // high or low, is stored.
                if ( String.Equals(_Type, value) )
                {
                    return;
                }
                _Type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Name of point (required)
        /// </summary>
        /// <value>Name of point (required)</value>
        [DataMember(Name="point", EmitDefaultValue=false)]
        public string Point
        {
            get { return _Point; }
            set
            {
                // Point is stored as given. An empty string counts as a value distinct from null
                // and is serialized as "point": "".
                if ( String.Equals(_Point, value) )
                {
                    return;
                }
                _Point = value;
                OnPropertyChanged("Point");
            }
        }

        /// <summary>
        /// Trigger deadband; in high/low mode the added/removed deadband (for a high/low setpoint) to prevent multiple signaling; in scheduled mode the time in seconds before the start time uses `month/day/hour/minute/second`) of the item
        /// </summary>
        /// <value>Trigger deadband; in high/low mode the added/removed deadband (for a high/low setpoint) to prevent multiple signaling; in scheduled mode the time in seconds before the start time uses `month/day/hour/minute/second`) of the item</value>
        /// <remarks>Default to 0</remarks>
        [DataMember(Name="deadband", EmitDefaultValue=false)]
        public double? Deadband
        {
            get { return _Deadband; }
            set
            {
                // Nullable.Equals on doubles compares with Double.Equals. Setting NaN over NaN, or
                // -0.0 over 0.0, raises nothing, while 0.0 after null is a change. Null and 0
                // differ on the wire: null omits the key, 0 sends "deadband": 0.
                if ( Nullable.Equals(_Deadband, value) )
                {
                    return;
                }
                _Deadband = value;
                OnPropertyChanged("Deadband");
            }
        }

        /// <summary>
        /// Rate in seconds at which this event will be triggered. No more frequent trigger of the same event can occur before this rate expires (even if the point state has changed back), inhibiting multiple signaling of the same event
        /// </summary>
        /// <value>Rate in seconds at which this event will be triggered. No more frequent trigger of the same event can occur before this rate expires (even if the point state has changed back), inhibiting multiple signaling of the same event</value>
        /// <remarks>Default to 0</remarks>
        [DataMember(Name="repeatrate", EmitDefaultValue=false)]
        public double? Repeatrate
        {
            get { return _Repeatrate; }
            set
            {
                // Same double comparison as Deadband: NaN over NaN raises nothing, and null versus
                // 0 decides whether "repeatrate" is sent at all.
                if ( Nullable.Equals(_Repeatrate, value) )
                {
                    return;
                }
                _Repeatrate = value;
                OnPropertyChanged("Repeatrate");
            }
        }

        /// <summary>
        /// Number of scans to be run toward the end of `delaySecs` to eliminate any conditions that might be caused by this (point) reset condition
        /// </summary>
        /// <value>Number of scans to be run toward the end of `delaySecs` to eliminate any conditions that might be caused by this (point) reset condition</value>
        /// <remarks>Default to 0</remarks>
        [DataMember(Name="delaysecs", EmitDefaultValue=false)]
        public double? Delaysecs
        {
            get { return _Delaysecs; }
            set
            {
                // Same double comparison as Deadband: NaN over NaN raises nothing, and null versus
                // 0 decides whether "delaysecs" is sent at all.
                if ( Nullable.Equals(_Delaysecs, value) )
                {
                    return;
                }
                _Delaysecs = value;
                OnPropertyChanged("Delaysecs");
            }
        }

        /// <summary>
        /// Comma separated list of numbers or ranges (or empty) of years to which triggering is restricted (default empty; eg: 2012,2015-2020); only populated if trigger type is scheduled/schedule
        /// </summary>
        /// <value>Comma separated list of numbers or ranges (or empty) of years to which triggering is restricted (default empty; eg: 2012,2015-2020); only populated if trigger type is scheduled/schedule</value>
        [DataMember(Name="years", EmitDefaultValue=false)]
        public string Years
        {
            get { return _Years; }
            set
            {
                // The schedule lists are stored verbatim; nothing here parses them, checks ranges
                // or trims spaces. "1, 3-7" and "1,3-7" are therefore different values and each
                // raises a change. Null omits the key, while "" sends an empty string.
                if ( String.Equals(_Years, value) )
                {
                    return;
                }
                _Years = value;
                OnPropertyChanged("Years");
            }
        }

        /// <summary>
        /// Comma separated list of numbers or ranges (or empty) of months to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule
        /// </summary>
        /// <value>Comma separated list of numbers or ranges (or empty) of months to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule</value>
        [DataMember(Name="months", EmitDefaultValue=false)]
        public string Months
        {
            get { return _Months; }
            set
            {
                if ( String.Equals(_Months, value) )
                {
                    return;
                }
                _Months = value;
                OnPropertyChanged("Months");
            }
        }

        /// <summary>
        /// Comma separated list of numbers or ranges (or empty) of the days of the month to which triggering is restricted (default empty; eg: 1,3-7 or 1,28-L* (to refer to the 28th *L*ast day of the month, 0-L is the last day)); only populated if trigger type is scheduled/schedule
        /// </summary>
        /// <value>Comma separated list of numbers or ranges (or empty) of the days of the month to which triggering is restricted (default empty; eg: 1,3-7 or 1,28-L* (to refer to the 28th *L*ast day of the month, 0-L is the last day)); only populated if trigger type is scheduled/schedule</value>
        [DataMember(Name="days", EmitDefaultValue=false)]
        public string Days
        {
            get { return _Days; }
            set
            {
                // Days may carry the L form described above, such as "28-L", and it is passed
                // through as plain text like the other lists.
                if ( String.Equals(_Days, value) )
                {
                    return;
                }
                _Days = value;
                OnPropertyChanged("Days");
            }
        }

        /// <summary>
        /// Comma separated list of numbers or ranges (or empty) of the hours in a timezone local day to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule
        /// </summary>
        /// <value>Comma separated list of numbers or ranges (or empty) of the hours in a timezone local day to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule</value>
        [DataMember(Name="hours", EmitDefaultValue=false)]
        public string Hours
        {
            get { return _Hours; }
            set
            {
                if ( String.Equals(_Hours, value) )
                {
                    return;
                }
                _Hours = value;
                OnPropertyChanged("Hours");
            }
        }

        /// <summary>
        /// Comma separated list of numbers or ranges (or empty) of the minutes to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule
        /// </summary>
        /// <value>Comma separated list of numbers or ranges (or empty) of the minutes to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule</value>
        [DataMember(Name="minutes", EmitDefaultValue=false)]
        public string Minutes
        {
            get { return _Minutes; }
            set
            {
                if ( String.Equals(_Minutes, value) )
                {
                    return;
                }
                _Minutes = value;
                OnPropertyChanged("Minutes");
            }
        }

        /// <summary>
        /// Comma separated list of numbers or ranges (or empty) of the seconds to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule
        /// </summary>
        /// <value>Comma separated list of numbers or ranges (or empty) of the seconds to which triggering is restricted (default empty; eg: 1,3-7); only populated if trigger type is scheduled/schedule</value>
        [DataMember(Name="seconds", EmitDefaultValue=false)]
        public string Seconds
        {
            get { return _Seconds; }
            set
            {
                if ( String.Equals(_Seconds, value) )
                {
                    return;
                }
                _Seconds = value;
                OnPropertyChanged("Seconds");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class EventTrigger {\n");
            // Appending a null property writes nothing, so an unset member appears as "Point: "
            // with an empty value. Doubles are formatted with the current culture, so 0.5 may
            // print as "0,5", unlike ToJson, which always writes 0.5.
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  Point: ").Append(Point).Append("\n");
            sb.Append("  Deadband: ").Append(Deadband).Append("\n");
            sb.Append("  Repeatrate: ").Append(Repeatrate).Append("\n");
            sb.Append("  Delaysecs: ").Append(Delaysecs).Append("\n");
            sb.Append("  Years: ").Append(Years).Append("\n");
            sb.Append("  Months: ").Append(Months).Append("\n");
            sb.Append("  Days: ").Append(Days).Append("\n");
            sb.Append("  Hours: ").Append(Hours).Append("\n");
            sb.Append("  Minutes: ").Append(Minutes).Append("\n");
            sb.Append("  Seconds: ").Append(Seconds).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() 
        {
            // The class is a DataContract, so only DataMember properties are serialized, under
            // their lowercase Name keys; the PropertyChanged event never is.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as-cast yields null for null or any other type, and the typed overload turns
            // that into false.
            return Equals(obj as EventTrigger);
        }

        /// <summary>
        /// Returns true if EventTrigger instances are equal
        /// </summary>
        /// <param name="other">Instance of EventTrigger to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(EventTrigger other)
        {
            if (other == null)
                return false;

            // This is object reference comparison. Two triggers with the same point and settings
            // compare unequal, and a Copy() never equals its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash is reference-based, matching Equals, so it stays fixed while properties
            // change. A trigger kept in a hash set remains findable after mutation.
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other) 
        {
            // Null is passed back as is; for a double? argument this is the no-value case.
            if (other == null) 
            {
                return other;
            }
            
            // Boxing a Nullable<T> that has a value yields the bare value, so a double? holding
            // 2.5 reports Double here. The GetUnderlyingType fallback then keeps the type
            // unchanged.
            var otherType = other.GetType();

            var normalizedType = Nullable.GetUnderlyingType(otherType) ?? otherType;

            // if the object is a primitive then simply return the value; no need to recursively Copy
            if (normalizedType.IsPrimitive || normalizedType.IsEnum || normalizedType == typeof (string)) 
                return other;           

            // Any other type is copied by calling its Copy() through late binding. A type without
            // a parameterless Copy() fails at run time with a RuntimeBinderException rather than
            // at compile time.
            dynamic dynamicObject = other;

            return dynamicObject.Copy();
        }

        public virtual void CopyFrom(EventTrigger other) 
        {
            // other must not be null, or the first read throws NullReferenceException. Each value
            // goes through the setter, so only members whose values differ raise PropertyChanged
            // on this instance, in member order.
            Type = CopyProperty(other.Type);
            Point = CopyProperty(other.Point);
            Deadband = CopyProperty(other.Deadband);
            Repeatrate = CopyProperty(other.Repeatrate);
            Delaysecs = CopyProperty(other.Delaysecs);
            Years = CopyProperty(other.Years);
            Months = CopyProperty(other.Months);
            Days = CopyProperty(other.Days);
            Hours = CopyProperty(other.Hours);
            Minutes = CopyProperty(other.Minutes);
            Seconds = CopyProperty(other.Seconds);
        }
        public virtual EventTrigger Copy() 
        {
            // The new instance starts with no PropertyChanged subscribers, and CopyFrom copies
            // none. Handlers attached to the source trigger are not carried over.
            var copy = new EventTrigger();
            copy.CopyFrom(this);
            return copy;
        }
        /// <summary>
        /// Event raised when object's property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event handler for changed properties.
        /// </summary>
        /// <param name="propertyName">Name of property that has changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The delegate is read into a local once. A handler removed on another thread between
            // the null check and the call then cannot cause a NullReferenceException.
            var eventListener = PropertyChanged;
            if (eventListener != null)
            {
                eventListener(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so validation through IValidatableObject accepts every instance.
            // That includes one with no Type or Point, or with a Type other than high or low.
            yield break;
        }
    }
}
