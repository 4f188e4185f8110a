using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Runtime;
using System.Xml;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Microsoft.CSharp;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Serialized by data contract. Equality and hash code come from object, so two lists holding
    /// the same strings are not equal.
    /// </summary>
    [DataContract]
    public class StringList: IEquatable<StringList>, IValidatableObject, INotifyPropertyChanged
    { 
        private ObservableCollection<string> _Strings;


        public StringList() { }

        public StringList(ObservableCollection<string> Strings = null)
        {
            this.Strings = Strings;
        }

        [DataMember(Name="Strings", EmitDefaultValue=false)]
        public ObservableCollection<string> Strings { 
    get { return _Strings; } 
    set {
        // Reference comparison: a new collection with the same items still raises the event.
        // Changes made inside the collection raise nothing on this object.
        if (!System.Object.Equals(_Strings, value))
        {
            _Strings = value;
            OnPropertyChanged("Strings");
        }
    } }


        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class StringList {\n");

            // ObservableCollection prints its type name, not its items. Null prints as nothing.
            sb.Append("  Strings: ").Append(Strings).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
          return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {

            return this.Equals(obj as StringList);
        }

        /// <summary>
        /// Returns true if StringList instances are equal
        /// </summary>
        /// <param name="other">Instance of StringList to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(StringList other)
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
            return
                base.GetHashCode(); 
        }

        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;
            Type _type = other.GetType(); 

            if (Nullable.GetUnderlyingType(_type) != null)
                _type = Nullable.GetUnderlyingType(_type);
            if (_type.IsPrimitive || _type.IsEnum || _type == typeof(string))
                return other;

            return (T) ((dynamic)other).Copy();
        }

       /// <summary>
        /// Perform a (shallow) copy of an object of type <see cref="StringList"/> 
        /// </summary>
        public virtual void CopyFrom(StringList other)
        {

            // other must not be null. The current collection is reused and refilled, so its
            // holders see a clear followed by one add per item. A null source leaves an empty
            // list: the copy writes "Strings": [] where the source omitted the member.
            if (Strings == null)
                Strings =new ObservableCollection<string>();
            Strings.Clear();
            if (other.Strings != null)
                foreach (var item in other.Strings)
                    Strings.Add(item);
        }

        /// <summary>
        /// Create a (shallow) copy of this object of type <see cref="StringList"/>.
        /// </summary>
        /// <returns>A copy of this <see cref="StringList" /> instance.</returns>
        public virtual StringList Copy()
        {
            var _result = new StringList();
            _result.CopyFrom(this);
            return _result;
        }
        
        /// PROPERTY CHANGED
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When property changed, notify observers. 
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
           // Copying the delegate to a local means an unsubscribe on another thread cannot leave
           // it null between the check and the call.
           var handler = PropertyChanged;
           if (handler != null)
               handler(this, new PropertyChangedEventArgs(propertyName));
        }
             /// <summary>
             /// Yields no results, so validation always passes.
             /// </summary>
             IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        { yield break; }
    }
}
