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
    /// the same symbols are not equal.
    /// </summary>
    [DataContract]
    public class SymbolList: IEquatable<SymbolList>, IValidatableObject, INotifyPropertyChanged
    { 
        private ObservableCollection<string> _Symbols;


        public SymbolList() { }

        public SymbolList(ObservableCollection<string> Symbols = null)
        {
            this.Symbols = Symbols;
        }

        [DataMember(Name="Symbols", EmitDefaultValue=false)]
        public ObservableCollection<string> Symbols { 
    get { return _Symbols; } 
    set {
        // Reference comparison: a new collection with equal contents still raises the event. Edits
        // made inside the collection raise nothing here.
        if (!System.Object.Equals(_Symbols, value))
        {
            _Symbols = value;
            OnPropertyChanged("Symbols");
        }
    } }


        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SymbolList {\n");

            // Prints the collection's type name rather than its symbols. Null prints as nothing.
            sb.Append("  Symbols: ").Append(Symbols).Append("\n");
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

            return this.Equals(obj as SymbolList);
        }

        /// <summary>
        /// Returns true if SymbolList instances are equal
        /// </summary>
        /// <param name="other">Instance of SymbolList to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(SymbolList other)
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
        /// Perform a (shallow) copy of an object of type <see cref="SymbolList"/> 
        /// </summary>
        public virtual void CopyFrom(SymbolList other)
        {

            // other must not be null. The existing collection is kept and refilled, so listeners
            // on it see a clear followed by one add per item. A null source yields an empty list,
            // which JSON writes as "Symbols": [] instead of leaving it out.
            if (Symbols == null)
                Symbols =new ObservableCollection<string>();
            Symbols.Clear();
            if (other.Symbols != null)
                foreach (var item in other.Symbols)
                    Symbols.Add(item);
        }

        /// <summary>
        /// Create a (shallow) copy of this object of type <see cref="SymbolList"/>.
        /// </summary>
        /// <returns>A copy of this <see cref="SymbolList" /> instance.</returns>
        public virtual SymbolList Copy()
        {
            var _result = new SymbolList();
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
