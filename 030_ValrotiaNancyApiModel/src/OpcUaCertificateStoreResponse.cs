using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// Only members marked DataMember are serialized, both by DataContractSerializer and by
    /// Json.NET in ToJson, under the lowercase names "code", "message" and "stores".
    /// </summary>
    [DataContract]
    public class OpcUaCertificateStoreResponse : IEquatable<OpcUaCertificateStoreResponse>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        private ErrorCode _Code;

        private string _message;

        private ObservableCollection<OpcUaCertificateStore> _Stores;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaCertificateStoreResponse" /> class.
        /// </summary>
        public OpcUaCertificateStoreResponse() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaCertificateStoreResponse" /> class.
        /// </summary>
        /// <param name="Code">Code (default to ErrorCode.None).</param>
        /// <param name="Message">Message.</param>
        /// <param name="Stores">Stores.</param>
        public OpcUaCertificateStoreResponse(ErrorCode Code = ErrorCode.None, string Message = null, ObservableCollection<OpcUaCertificateStore> Stores = null)
        {
            // The caller's collection instance is kept, not copied, so later changes made through
            // the caller's reference show up here.
            this.Code = Code;
            this.Message = Message;
            this.Stores = Stores;

        }

        /// <summary>
        /// Gets or Sets Code
        /// </summary>
        [DataMember(Name="code", EmitDefaultValue=false)]
        public ErrorCode Code
        {
            get{ return _Code;}
            set
            {
                // Setters raise PropertyChanged only when the value actually changes, so assigning
                // the current value again raises nothing.
                if (_Code != value)
                {
                    _Code = value;

                    OnPropertyChanged("Code");
                }
            }
        }
        /// <summary>
        /// Gets or Sets Message
        /// </summary>
        [DataMember(Name="message", EmitDefaultValue=false)]
        public string Message
        {
            get{ return _message;}
            set
            {
                // The comparison is ordinal, so changing "Error" to "error" counts as a change and
                // raises the event.
                if (!string.Equals( _message, value, StringComparison.Ordinal))
                {
                    _message = value;

                    OnPropertyChanged("Message");
                }
            }
        }
        /// <summary>
        /// Gets or Sets Stores
        /// </summary>
        [DataMember(Name="stores", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaCertificateStore> Stores
        {
            get{ return _Stores;}
            set
            {
                // The collection compares by reference, so only assigning a different instance
                // raises the event. Adding or removing stores inside the collection does not.
                if (!object.Equals(_Stores, value))
                {
                    _Stores = value;
                    
                    OnPropertyChanged("Stores");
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
            sb.Append("class OpcUaCertificateStoreResponse {\n");
            sb.Append("  Code: ").Append(Code).Append("\n");
            sb.Append("  Message: ").Append(Message).Append("\n");
            // ObservableCollection does not override ToString, so this prints its type name rather
            // than the stores. A null Stores prints nothing after the label.
            sb.Append("  Stores: ").Append(Stores).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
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
            return this.Equals(obj as OpcUaCertificateStoreResponse);
        }

        /// <summary>
        /// Returns true if OpcUaCertificateStoreResponse instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaCertificateStoreResponse to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaCertificateStoreResponse other)
        {
            if (other == null)
                return false;

            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                var hashCode = base.GetHashCode();
                
                return hashCode;
            }
        }

        /// <summary>
        /// Primitives, enums and strings come back unchanged. Any other type needs a public Copy()
        /// method, bound at run time through dynamic, or the call throws RuntimeBinderException.
        /// </summary>
        T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            Type t = other.GetType();
            if (Nullable.GetUnderlyingType(t) != null)
                t = Nullable.GetUnderlyingType(t);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return other;
            return (T)((dynamic)other).Copy();
        }
        #region <INotifyPropertyChanged> implementation

        /// <summary>
        /// Event is raised when PropertyValue has been changed
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Relay the changes between <NotifyPropertyChanged> and <INotifyPropertyChanged>
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        #endregion

        /// <summary>
        /// Sync properties of <OpcUaCertificateStoreResponse> <paramref name="other"/> to local variables
        /// </summary>
        /// <param name="other"><OpcUaCertificateStoreResponse> Instance</param>
        public virtual void CopyFrom(OpcUaCertificateStoreResponse other)
        {
            // other must not be null, because its members are read without a check.
            Code = CopyProperty(other.Code);
            Message = CopyProperty(other.Message);
            // The existing collection is refilled rather than replaced, so CollectionChanged
            // handlers see one Reset and then one Add per store. Stores is never null afterwards,
            // even when other.Stores is null.
            if(Stores == null) 
                Stores = new ObservableCollection<OpcUaCertificateStore>();
            Stores.Clear();
            if (other.Stores != null)
            	foreach (OpcUaCertificateStore item in other.Stores)
            	{
                    // Each store is copied, so the two responses share no store objects. A null
                    // entry would throw here.
                    Stores.Add(item.Copy());
	            }
        }
        
        /// <summary>
        /// To make a copy of <OpcUaCertificateStoreResponse>
        /// </summary>
        /// <returns>OpcUaCertificateStoreResponse</returns>
        public virtual OpcUaCertificateStoreResponse Copy()
        {
            var other = new OpcUaCertificateStoreResponse();
            other.CopyFrom(this);

            return other;
        }
        /// <summary>
        /// Validate of <OpcUaCertificateStoreResponse>
        /// </summary>
        /// <param name="validationContext">Context to be validated</param>
        /// <returns>
        /// A sequence of validation results.
        /// </returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No results are yielded, so this level of validation always passes.
            yield break;
        }
    }

}
