using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// The DataContract attribute means ToJson writes only members marked DataMember, under the
    /// names given there.
    /// </summary>
    [DataContract]
        public class OpcUaSubscriptionStatus : IEquatable<OpcUaSubscriptionStatus>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Each field starts null. A setter raises PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        private string _SubscriptionId;
        private int? _PublishingInterval;
        private int? _ItemCount;
        /// <summary>
        /// Initializes a new, empty instance of the <see cref="OpcUaSubscriptionStatus" /> class.
        /// </summary>
        public OpcUaSubscriptionStatus()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaSubscriptionStatus" /> class.
        /// </summary>
        /// <param name="SubscriptionId">SubscriptionId.</param>
        /// <param name="PublishingInterval">PublishingInterval.</param>
        /// <param name="ItemCount">ItemCount.</param>
        public OpcUaSubscriptionStatus(string SubscriptionId = null, int? PublishingInterval = null, int? ItemCount = null)
        {
            // No listener can be attached yet, so these assignments notify no one. A call with no
            // arguments binds to the parameterless constructor.
            this.SubscriptionId = SubscriptionId;
            this.PublishingInterval = PublishingInterval;
            this.ItemCount = ItemCount;
        }
        /// <summary>
        /// Gets or Sets SubscriptionId
        /// </summary>
        [DataMember(Name="SubscriptionId", EmitDefaultValue=false)]
        public string SubscriptionId
        {
            get{ return _SubscriptionId;}
            set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change.
                if (!string.Equals(_SubscriptionId, value, StringComparison.Ordinal))
                {
                    _SubscriptionId = value;
                    OnPropertyChanged("SubscriptionId");
                }
            }
        }
        /// <summary>
        /// Gets or Sets PublishingInterval
        /// </summary>
        [DataMember(Name="PublishingInterval", EmitDefaultValue=false)]
        public int? PublishingInterval
        {
            get{ return _PublishingInterval;}
            set
            {
                // Two nulls compare equal, but null and 0 differ, so changing between unset and 0
                // raises the event.
                if (!Nullable.Equals(_PublishingInterval, value))
                {
                    _PublishingInterval = value;
                    OnPropertyChanged("PublishingInterval");
                }
            }
        }
        /// <summary>
        /// Gets or Sets ItemCount
        /// </summary>
        [DataMember(Name="ItemCount", EmitDefaultValue=false)]
        public int? ItemCount
        {
            get{ return _ItemCount;}
            set
            {
                if (!Nullable.Equals(_ItemCount, value))
                {
                    _ItemCount = value;
                    OnPropertyChanged("ItemCount");
                }
            }
        }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("class OpcUaSubscriptionStatus {\n");
            sb.Append("  SubscriptionId: ").Append(SubscriptionId).Append("\n");
            // A null value appends nothing after the label.
            sb.Append("  PublishingInterval: ").Append(PublishingInterval).Append("\n");
            sb.Append("  ItemCount: ").Append(ItemCount).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are omitted. For example, PublishingInterval null gives no entry, while
            // 0 is written as "PublishingInterval": 0.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaSubscriptionStatus);
        }

        /// <summary>
        /// Returns true if OpcUaSubscriptionStatus instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaSubscriptionStatus to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaSubscriptionStatus other)
        {
            if (other == null)
                return false;

            return base.Equals(other);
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
    			// A null value returns null, so an unset value stays unset in the copy.
    			if (other == null) return other;
    			Type type = other.GetType();
    			if (Nullable.GetUnderlyingType(type) != null) type = Nullable.GetUnderlyingType(type);
    			// An int? arrives boxed as an int, so the primitive check returns it unchanged. A
    			// string is returned unchanged too.
    			if (type.IsPrimitive || type.IsEnum || type == typeof(System.String)) return other;
                // Other types need a public Copy method, which is bound at run time. CopyFrom
                // never reaches this branch, because every value it passes is a string or an int?.
                dynamic copier = other;
                return copier.Copy();
    		}
    		public virtual void CopyFrom(OpcUaSubscriptionStatus other)
    		{
    			// other must not be null. Each value goes through its setter, so only changed
    			// values raise PropertyChanged.
    			SubscriptionId = CopyProperty(other.SubscriptionId);
    			PublishingInterval = CopyProperty(other.PublishingInterval);
    			ItemCount = CopyProperty(other.ItemCount);
    		}
    		public virtual OpcUaSubscriptionStatus Copy()
    		{
    			// The copy starts without listeners, so the source's subscribers are not carried
    			// over.
    			var copy = new OpcUaSubscriptionStatus();
    			copy.CopyFrom(this);
    			return copy;
    		}
    		/// <summary>
            /// Event Handler for when a property changes so that any observers get notified of the change
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Handler for when a property changes and fires off the event that listeners are listening for
            /// </summary>
            /// <param name="propertyName">Name of property that changed</param>
            public virtual void OnPropertyChanged(string propertyName)
            {
                // Reading the delegate into a local first keeps a handler removed between the
                // check and the call from causing a null invocation.
                PropertyChangedEventHandler handler = PropertyChanged;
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
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
