/*
 * Describes one configurable setting: its name, category, sort order, label, placeholder, current
 * text value, type names, an optional list of allowed values and an attached AspPropertyData
 * object. Every setter stores a value and raises PropertyChanged only when it differs from the
 * current one. Copy builds a blank instance and CopyFrom fills it: plain values pass through, Data
 * is copied through its own Copy method, and EnumValues is refilled item by item into a collection
 * the target holds. Equality and hashing stay identity-based.
 */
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
    /// With EmitDefaultValue false, null members are left out of serialized output; a SortOrder of
    /// 0 is still written, because the default of int? is null, not 0.
    /// </summary>
    [DataContract]
    public class SettingsProperty: IEquatable<SettingsProperty>, IValidatableObject, INotifyPropertyChanged
    { 
        private string _Name;
        private string _Category;
        private int? _SortOrder;
        private string _Placeholder;
        private string _Label;
        private string _Value;
        private AspPropertyData _Data;
        private string _Type;
        private string _EnumType;
        private ObservableCollection<string> _EnumValues;


        public SettingsProperty() { }

        /// <summary>
        /// EnumValues is stored as the same collection instance the caller passes, so later edits
        /// to it by the caller show through here.
        /// </summary>
        public SettingsProperty(string Name = null, string Category = null, int? SortOrder = null, string Placeholder = null, string Label = null, string Value = null, AspPropertyData Data = null, string Type = null, string EnumType = null, ObservableCollection<string> EnumValues = null)
        {
            this.Name = Name;
            this.Category = Category;
            this.SortOrder = SortOrder;
            this.Placeholder = Placeholder;
            this.Label = Label;
            this.Value = Value;
            this.Data = Data;
            this.Type = Type;
            this.EnumType = EnumType;
            this.EnumValues = EnumValues;
        }

        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name { 
    get { return _Name; } 
    set {
        if (!System.String.Equals(_Name, value, System.StringComparison.Ordinal))
        {
            _Name = value;
            OnPropertyChanged("Name");
        }
    } }
        [DataMember(Name="Category", EmitDefaultValue=false)]
        public string Category { 
    get { return _Category; } 
    set {
        if (!System.String.Equals(_Category, value, System.StringComparison.Ordinal))
        {
            _Category = value;
            OnPropertyChanged("Category");
        }
    } }
        [DataMember(Name="SortOrder", EmitDefaultValue=false)]
        public int? SortOrder { 
    get { return _SortOrder; } 
    set {
        // Nullable.Equals makes 5 over 5 or null over null a no-op, while null to 0 counts as a
        // change and raises the event.
        if (!System.Nullable.Equals(_SortOrder, value))
        {
            _SortOrder = value;
            OnPropertyChanged("SortOrder");
        }
    } }
        [DataMember(Name="Placeholder", EmitDefaultValue=false)]
        public string Placeholder { 
    get { return _Placeholder; } 
    set {
        if (!System.String.Equals(_Placeholder, value, System.StringComparison.Ordinal))
        {
            _Placeholder = value;
            OnPropertyChanged("Placeholder");
        }
    } }
        [DataMember(Name="Label", EmitDefaultValue=false)]
        public string Label { 
    get { return _Label; } 
    set {
        if (!System.String.Equals(_Label, value, System.StringComparison.Ordinal))
        {
            _Label = value;
            OnPropertyChanged("Label");
        }
    } }
        [DataMember(Name="Value", EmitDefaultValue=false)]
        public string Value { 
    get { return _Value; } 
    set {
        if (!System.String.Equals(_Value, value, System.StringComparison.Ordinal))
        {
            _Value = value;
            OnPropertyChanged("Value");
        }
    } }
        [DataMember(Name="Data", EmitDefaultValue=false)]
        public AspPropertyData Data { 
    get { return _Data; } 
    set {
        // Object.Equals is true for the same reference or two nulls and otherwise defers to the
        // current value's Equals, so what counts as a change depends on AspPropertyData.
        if (!System.Object.Equals(_Data, value))
        {
            _Data = value;
            OnPropertyChanged("Data");
        }
    } }
        [DataMember(Name="Type", EmitDefaultValue=false)]
        public string Type { 
    get { return _Type; } 
    set {
        if (!System.String.Equals(_Type, value, System.StringComparison.Ordinal))
        {
            _Type = value;
            OnPropertyChanged("Type");
        }
    } }
        [DataMember(Name="EnumType", EmitDefaultValue=false)]
        public string EnumType { 
    get { return _EnumType; } 
    set {
        if (!System.String.Equals(_EnumType, value, System.StringComparison.Ordinal))
        {
            _EnumType = value;
            OnPropertyChanged("EnumType");
        }
    } }
        [DataMember(Name="EnumValues", EmitDefaultValue=false)]
        public ObservableCollection<string> EnumValues { 
    get { return _EnumValues; } 
    set {
        // ObservableCollection keeps reference equality, so a new collection with the same items
        // still raises the event, while edits inside the current collection raise only the
        // collection's own notifications.
        if (!System.Object.Equals(_EnumValues, value))
        {
            _EnumValues = value;
            OnPropertyChanged("EnumValues");
        }
    } }


        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SettingsProperty {\n");

            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Category: ").Append(Category).Append("\n");
            sb.Append("  SortOrder: ").Append(SortOrder).Append("\n");
            sb.Append("  Placeholder: ").Append(Placeholder).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            sb.Append("  Value: ").Append(Value).Append("\n");
            sb.Append("  Data: ").Append(Data).Append("\n");
            sb.Append("  Type: ").Append(Type).Append("\n");
            sb.Append("  EnumType: ").Append(EnumType).Append("\n");
            // The collection appends its ToString result, which for ObservableCollection is its
            // type name, not its items.
            sb.Append("  EnumValues: ").Append(EnumValues).Append("\n");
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

            return this.Equals(obj as SettingsProperty);
        }

        /// <summary>
        /// Returns true if SettingsProperty instances are equal
        /// </summary>
        /// <param name="other">Instance of SettingsProperty to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(SettingsProperty other)
        {
            if (other == null)
                return false;

            // base.Equals is reference equality here, so this is true only when other is this same
            // instance.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash is identity-based like Equals and does not change when properties are set.
            return
                base.GetHashCode(); 
        }

        /// <summary>
        /// Returns null, primitives, enums and strings unchanged and, for any other type, calls
        /// that type's Copy method bound at run time through dynamic, which throws if no such
        /// method exists.
        /// </summary>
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
        /// Perform a (shallow) copy of an object of type <see cref="SettingsProperty"/> 
        /// </summary>
        public virtual void CopyFrom(SettingsProperty other)
        {
             // other must not be null; each assignment goes through a setter, so only differing
             // values raise PropertyChanged.
             Name = CopyProperty(other.Name);
             Category = CopyProperty(other.Category);
             SortOrder = CopyProperty(other.SortOrder);
             Placeholder = CopyProperty(other.Placeholder);
             Label = CopyProperty(other.Label);
             Value = CopyProperty(other.Value);
             // Data goes through CopyProperty, so it calls the Copy method of AspPropertyData at
             // run time; a null Data stays null.
             Data = CopyProperty(other.Data);
             Type = CopyProperty(other.Type);
             EnumType = CopyProperty(other.EnumType);

            // The list is refilled rather than replaced, so an existing target list raises its
            // Clear and Add notifications instead of PropertyChanged. A null source list leaves an
            // empty list, which then serializes as an empty array. other must not hold this same
            // collection, since Clear runs before the loop reads it.
            if (EnumValues == null)
                EnumValues =new ObservableCollection<string>();
            EnumValues.Clear();
            if (other.EnumValues != null)
                foreach (var item in other.EnumValues)
                    EnumValues.Add(item);
        }

        /// <summary>
        /// Create a (shallow) copy of this object of type <see cref="SettingsProperty"/>.
        /// </summary>
        /// <returns>A copy of this <see cref="SettingsProperty" /> instance.</returns>
        public virtual SettingsProperty Copy()
        {
            // The new instance starts with EnumValues null, so CopyFrom gives it a fresh
            // collection and the copy never shares the list with this one.
            var _result = new SettingsProperty();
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
           // Reading the event into a local keeps the null check and the call on the same delegate
           // even if a handler is removed in between.
           var handler = PropertyChanged;
           if (handler != null)
               handler(this, new PropertyChangedEventArgs(propertyName));
        }
             /// <summary>
             /// Yields no results, so validation always reports this object as valid.
             /// </summary>
             IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        { yield break; }
    }
}
