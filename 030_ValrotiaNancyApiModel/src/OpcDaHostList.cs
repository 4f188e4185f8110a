using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// List of hosts to browse OPC DA Servers
    /// </summary>
    [DataContract]
    public class OpcDaHostList :  IEquatable<OpcDaHostList>, IValidatableObject, INotifyPropertyChanged 
    {
        public OpcDaHostList() {}
        /// <summary>
        /// The passed collection is stored as the same instance, not copied. Later edits made
        /// through either reference are shared.
        /// </summary>
        public OpcDaHostList(ObservableCollection<string> Hosts = default(ObservableCollection<string>))
        {
            this.Hosts = Hosts;
            
        }

        /// <summary>
        /// The remote hosts gathered from browsing the OPC DA Servers
        /// </summary>
        /// <value>The remote hosts gathered from browsing the OPC DA Servers</value>
        [DataMember(Name="Hosts", EmitDefaultValue=false)]
        public ObservableCollection<string> Hosts
        {
            get { return _Hosts;}
            set
            {
                // This is a reference comparison, so an equal-content list still notifies.
                // In-place changes raise only the collection's own CollectionChanged.
                if (object.Equals(_Hosts, value)) 
                {
                    return;
                }
                _Hosts = value;
                OnPropertyChanged("Hosts");
            }
        }
        private ObservableCollection<string> _Hosts;
        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string  ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcDaHostList {\n");
            // This prints the collection type name rather than the host names; null prints
            // nothing.
            sb.Append("  Hosts: ").Append(Hosts).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Gets the object in JSON format
        /// </summary>
        /// <returns>The object in JSON format</returns>
        public string ToJson()
        { 
              return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented); 
        }
        /// <summary>
        /// Gets a value indicating where this object equals another object
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        /// <returns>True if objects are equal</returns>
        public override bool Equals(object obj) 
        {
            return Equals(obj as OpcDaHostList);
        }
        /// <summary>
        /// Gets a value indicating where this object equals another OpcDaHostList
        /// </summary>
        /// <param name="other">The OpcDaHostList to compare to</param>
        /// <returns>True if objects are equal</returns>
        public virtual bool Equals (OpcDaHostList other)
        {
            if ((object)other == null)
            {
                return false;
            }
            // Equality is reference identity, so two lists with the same hosts are not equal.
            return base.Equals(other);  
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() 
        {
            unchecked 
            {
                return base.GetHashCode();
            }
        }
    
        T CopyProperty<T> (T other)
        {
            if ((object)other == null)
            {
                return other;
            }
    
            Type t = other.GetType();
            var u = Nullable.GetUnderlyingType(t);
            if (u != null) t = u;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return other;
            return ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(OpcDaHostList other)
        {
            // The existing collection is reused, so its subscribers see a Reset and then one Add
            // per host. A null source leaves an empty list, not null.
            var local_Hosts = Hosts;
            if (local_Hosts == null)
            {
                Hosts = local_Hosts = new ObservableCollection<string>();
            }
            local_Hosts.Clear();
            if (other.Hosts != null)
            { 
                foreach (var x in other.Hosts)
                {
                    // Strings are immutable and added as they are. Duplicates, null entries and
                    // order are kept.
                    local_Hosts.Add(x);
                }
            }
        }

        public virtual OpcDaHostList Copy()
        {
            var inst = new OpcDaHostList();
            inst.CopyFrom(this);
            return inst;
        }

    
       
         public event PropertyChangedEventHandler PropertyChanged;
         /// <summary>
         /// OnPropertyChanged
         /// </summary>
         /// <param name='propertyName'></param>
         public virtual void OnPropertyChanged(string propertyName)
         {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validating this object always succeeds.
            yield break;
        }
    }
}
