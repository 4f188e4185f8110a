using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
        public class OpcUaStatusInformation : IEquatable<OpcUaStatusInformation>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// The counts are nullable, so an unset count is null and stays distinct from 0.
        /// </summary>
        private int? _RejectedCertificateCount;
        private int? _TemporaryCertificateCount;
        private string _ServerStatus;
        private int? _SessionCount;
        private int? _SubscriptionCount;
        /// <summary>
        /// The setters raise PropertyChanged only when the new value differs from the field.
        /// </summary>
        private ObservableCollection<ClientConnectionStatus> _ClientStatusList;
        /// <summary>
        /// Initializes a new, empty instance of the <see cref="OpcUaStatusInformation" /> class.
        /// </summary>
        public OpcUaStatusInformation()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaStatusInformation" /> class.
        /// </summary>
        /// <param name="RejectedCertificateCount">RejectedCertificateCount.</param>
        /// <param name="TemporaryCertificateCount">TemporaryCertificateCount.</param>
        /// <param name="ServerStatus">ServerStatus.</param>
        /// <param name="SessionCount">SessionCount.</param>
        /// <param name="SubscriptionCount">SubscriptionCount.</param>
        /// <param name="ClientStatusList">ClientStatusList.</param>
        public OpcUaStatusInformation(int? RejectedCertificateCount = null, int? TemporaryCertificateCount = null, string ServerStatus = null, int? SessionCount = null, int? SubscriptionCount = null, ObservableCollection<ClientConnectionStatus> ClientStatusList = null)
        {
            // Assigning through the properties runs their change checks. No listener can be
            // attached yet. A call with no arguments binds to the parameterless constructor.
            this.RejectedCertificateCount = RejectedCertificateCount;
            this.TemporaryCertificateCount = TemporaryCertificateCount;
            this.ServerStatus = ServerStatus;
            this.SessionCount = SessionCount;
            this.SubscriptionCount = SubscriptionCount;
            this.ClientStatusList = ClientStatusList;
        }
        /// <summary>
        /// Gets or Sets RejectedCertificateCount
        /// </summary>
        [DataMember(Name="RejectedCertificateCount", EmitDefaultValue=false)]
        public int? RejectedCertificateCount
        {
            get{ return _RejectedCertificateCount;}
            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from 0. So
                // changing between unset and 0 raises the event, but setting 5 over 5 does not.
                if (!Nullable.Equals(_RejectedCertificateCount, value))
                {
                    _RejectedCertificateCount = value;
                    OnPropertyChanged("RejectedCertificateCount");
                }
            }
        }
        /// <summary>
        /// Gets or Sets TemporaryCertificateCount
        /// </summary>
        [DataMember(Name="TemporaryCertificateCount", EmitDefaultValue=false)]
        public int? TemporaryCertificateCount
        {
            get{ return _TemporaryCertificateCount;}
            set
            {
                if (!Nullable.Equals(_TemporaryCertificateCount, value))
                {
                    _TemporaryCertificateCount = value;
                    OnPropertyChanged("TemporaryCertificateCount");
                }
            }
        }
        /// <summary>
        /// Gets or Sets ServerStatus
        /// </summary>
        [DataMember(Name="ServerStatus", EmitDefaultValue=false)]
        public string ServerStatus
        {
            get{ return _ServerStatus;}
            set
            {
                // The comparison is ordinal, so a change in letter case alone raises the event.
                if (!string.Equals(_ServerStatus, value, StringComparison.Ordinal))
                {
                    _ServerStatus = value;
                    OnPropertyChanged("ServerStatus");
                }
            }
        }
        /// <summary>
        /// Gets or Sets SessionCount
        /// </summary>
        [DataMember(Name="SessionCount", EmitDefaultValue=false)]
        public int? SessionCount
        {
            get{ return _SessionCount;}
            set
            {
                if (!Nullable.Equals(_SessionCount, value))
                {
                    _SessionCount = value;
                    OnPropertyChanged("SessionCount");
                }
            }
        }
        /// <summary>
        /// Gets or Sets SubscriptionCount
        /// </summary>
        [DataMember(Name="SubscriptionCount", EmitDefaultValue=false)]
        public int? SubscriptionCount
        {
            get{ return _SubscriptionCount;}
            set
            {
                if (!Nullable.Equals(_SubscriptionCount, value))
                {
                    _SubscriptionCount = value;
                    OnPropertyChanged("SubscriptionCount");
                }
            }
        }
        /// <summary>
        /// Gets or Sets ClientStatusList
        /// </summary>
        [DataMember(Name="ClientStatusList", EmitDefaultValue=false)]
        public ObservableCollection<ClientConnectionStatus> ClientStatusList
        {
            get{ return _ClientStatusList;}
            set
            {
                // This is a reference check, so changes inside the current list raise no
                // PropertyChanged here. Only its CollectionChanged reports them.
                if (!object.Equals(_ClientStatusList, value))
                {
                    _ClientStatusList = value;
                    OnPropertyChanged("ClientStatusList");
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
            sb.Append("class OpcUaStatusInformation {\n");
            // A null count appends nothing after the label.
            sb.Append("  RejectedCertificateCount: ").Append(RejectedCertificateCount).Append("\n");
            sb.Append("  TemporaryCertificateCount: ").Append(TemporaryCertificateCount).Append("\n");
            sb.Append("  ServerStatus: ").Append(ServerStatus).Append("\n");
            sb.Append("  SessionCount: ").Append(SessionCount).Append("\n");
            sb.Append("  SubscriptionCount: ").Append(SubscriptionCount).Append("\n");
            // The list prints as its type name, not its entries.
            sb.Append("  ClientStatusList: ").Append(ClientStatusList).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are omitted. A count of 0 is not the default of int?, so it is still
            // written. For example, SessionCount 0 gives "SessionCount": 0, while SessionCount
            // null gives no entry.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaStatusInformation);
        }

        /// <summary>
        /// Returns true if OpcUaStatusInformation instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaStatusInformation to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaStatusInformation other)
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
    			// A null value returns null, so an unset count stays unset in the copy.
    			if (other == null) return other;
    			Type type = other.GetType();
    			if (Nullable.GetUnderlyingType(type) != null) type = Nullable.GetUnderlyingType(type);
    			// A count reaches here boxed, and a boxed int? has the type int, so it passes the
    			// primitive check and is returned as is.
    			if (type.IsPrimitive || type.IsEnum || type == typeof(System.String)) return other;
                // CopyFrom never reaches this branch, because it passes only strings and counts
                // here.
                dynamic copier = other;
                return copier.Copy();
    		}
    		public virtual void CopyFrom(OpcUaStatusInformation other)
    		{
    			// other must not be null. Only values that differ from the current ones raise
    			// PropertyChanged.
    			RejectedCertificateCount = CopyProperty(other.RejectedCertificateCount);
    			TemporaryCertificateCount = CopyProperty(other.TemporaryCertificateCount);
    			ServerStatus = CopyProperty(other.ServerStatus);
    			SessionCount = CopyProperty(other.SessionCount);
    			SubscriptionCount = CopyProperty(other.SubscriptionCount);
    			// The existing list is kept and refilled, so its holders and CollectionChanged
    			// listeners keep the same instance. Afterwards it is never null, so a source
    			// without a list gives an empty list in the JSON.
    			var tmpClientStatusList = ClientStatusList ?? (ClientStatusList = new ObservableCollection<ClientConnectionStatus>());
    			tmpClientStatusList.Clear();
    			if (other.ClientStatusList != null)
    				foreach (var item in other.ClientStatusList)
                        tmpClientStatusList.Add(item.Copy());
    		}
    		public virtual OpcUaStatusInformation Copy()
    		{
    			// The copy starts empty and without listeners, so the source's subscribers are not
    			// carried over.
    			var copy = new OpcUaStatusInformation();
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
