using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;


namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Classic HDA Status Details
    /// </summary>
    [DataContract]
        public class ClassicHdaStatusInformation : IEquatable<ClassicHdaStatusInformation>, IValidatableObject, INotifyPropertyChanged
    { 
        private ObservableCollection<ClientConnectionStatus> _ClientStatusList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicHdaStatusInformation" /> class.
        /// </summary>

        public ClassicHdaStatusInformation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicHdaStatusInformation" /> class.
        /// </summary>

        public ClassicHdaStatusInformation(ObservableCollection<ClientConnectionStatus> ClientStatusList = null)
        {
            this.ClientStatusList = ClientStatusList;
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
                // ObservableCollection compares by reference, so assigning a different list with
                // the same items still raises PropertyChanged. Adding to or removing from the list
                // raises no PropertyChanged on this object.
                if (Object.Equals(_ClientStatusList, value))
                {
                    return;
                }
                _ClientStatusList = value;
                OnPropertyChanged("ClientStatusList");
            }
        }
          
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ClassicHdaStatusInformation {\n");
            // Append prints the collection's type name, not its items. A null list prints nothing
            // after the label.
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
            // A null list is left out of the JSON because of EmitDefaultValue=false. An empty list
            // is still written as [].
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ClassicHdaStatusInformation);
        }

        /// <summary>
        /// Returns true if ClassicHdaStatusInformation instances are equal
        /// </summary>
        /// <param name="other">Instance of ClassicHdaStatusInformation to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ClassicHdaStatusInformation other)
        {
            if (other == null)
                return false;
                
            // Equality is object identity, so two instances holding equal lists are not equal.
            // GetHashCode follows the same rule and stays stable when properties change.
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
            if (other == null)
                return other;

            var type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
                return other;

            return ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(ClassicHdaStatusInformation other)
        {
            // The existing list is reused, so anyone holding or bound to it sees a Clear followed
            // by Adds. PropertyChanged fires only if the list was null. Afterwards the list is
            // never null, so copying an instance with a null list serializes as [] instead of
            // omitting the member.
            var destination = ClientStatusList ?? (ClientStatusList = new ObservableCollection<ClientConnectionStatus>());

            // other must not be null and must not be this instance. Both lists would then be the
            // same object, and clearing here would empty the source before the loop reads it.
            destination.Clear();

            if (other.ClientStatusList != null)
            {
                foreach (var item in other.ClientStatusList)
                {
                    // Each item is cloned, so edits to the copy's items don't reach the source. A
                    // null item in the source list throws here.
                    destination.Add(item.Copy());
                }
            }
        }

        public virtual ClassicHdaStatusInformation Copy()
        {
            var copy = new ClassicHdaStatusInformation();
            copy.CopyFrom(this);
            return copy;
        }
        
        /// <summary>
        /// Property that raises notifications that a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so a concurrent unsubscribe cannot null it between
            // the check and the call.
            var propertyChanged = PropertyChanged;

            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always succeeds.
            yield break;
        }
    }
}
