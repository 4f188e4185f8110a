/*
 * Holds one import specification: file name and content, separator, header and split-character
 * flags, the replace mode, and a list of ImportColumnConfig entries. Each setter raises
 * PropertyChanged only when the stored value actually changes, and that event is the only
 * notification an observer gets for scalar edits. Copy builds a new instance and fills it through
 * CopyFrom. CopyFrom copies scalars through CopyProperty and rebuilds Columns from per-item
 * ImportColumnConfig.Copy calls. Equality and hashing fall back to object identity, so a copy
 * never equals its source.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
        
namespace Valrotia.NancyApi.Model
{ 
    [DataContract]
    public partial class ImportSpecification
        :  IEquatable<ImportSpecification>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    { 
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name { 
            get{ return _Name;}
            set
            {
                // Ordinal comparison means "csv" and "CSV" count as different and do raise a
                // change, while assigning an equal string, or null over null, raises nothing.
                if (string.Equals(_Name, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
        private string _Name;

        /// <summary>
        /// Gets or Sets HaveHeader
        /// </summary>
        [DataMember(Name="HaveHeader", EmitDefaultValue=false)]
        public bool? HaveHeader { 
            get{ return _HaveHeader;}
            set
            {
                // Nullable.Equals treats null and null as equal and null and false as different,
                // so clearing a flag that was false still raises a change.
                if (System.Nullable.Equals(_HaveHeader, value))
                {
                    return;
                }
                _HaveHeader = value;
                OnPropertyChanged("HaveHeader");
            }
        }
        private bool? _HaveHeader;

        /// <summary>
        /// Gets or Sets HavePointSplitChar
        /// </summary>
        [DataMember(Name="HavePointSplitChar", EmitDefaultValue=false)]
        public bool? HavePointSplitChar { 
            get{ return _HavePointSplitChar;}
            set
            {
                if (System.Nullable.Equals(_HavePointSplitChar, value))
                {
                    return;
                }
                _HavePointSplitChar = value;
                OnPropertyChanged("HavePointSplitChar");
            }
        }
        private bool? _HavePointSplitChar;

        /// <summary>
        /// Gets or Sets Filename
        /// </summary>
        [DataMember(Name="Filename", EmitDefaultValue=false)]
        public string Filename { 
            get{ return _Filename;}
            set
            {
                if (string.Equals(_Filename, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Filename = value;
                OnPropertyChanged("Filename");
            }
        }
        private string _Filename;

        /// <summary>
        /// Gets or Sets Separator
        /// </summary>
        [DataMember(Name="Separator", EmitDefaultValue=false)]
        public string Separator { 
            get{ return _Separator;}
            set
            {
                if (string.Equals(_Separator, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Separator = value;
                OnPropertyChanged("Separator");
            }
        }
        private string _Separator;

        /// <summary>
        /// Gets or Sets CollapseEmpty
        /// </summary>
        [DataMember(Name="CollapseEmpty", EmitDefaultValue=false)]
        public bool? CollapseEmpty { 
            get{ return _CollapseEmpty;}
            set
            {
                if (System.Nullable.Equals(_CollapseEmpty, value))
                {
                    return;
                }
                _CollapseEmpty = value;
                OnPropertyChanged("CollapseEmpty");
            }
        }
        private bool? _CollapseEmpty;

        /// <summary>
        /// Gets or Sets PointSplitChar
        /// </summary>
        [DataMember(Name="PointSplitChar", EmitDefaultValue=false)]
        public string PointSplitChar { 
            get{ return _PointSplitChar;}
            set
            {
                if (string.Equals(_PointSplitChar, value, StringComparison.Ordinal))
                {
                    return;
                }
                _PointSplitChar = value;
                OnPropertyChanged("PointSplitChar");
            }
        }
        private string _PointSplitChar;

        /// <summary>
        /// Gets or Sets FileContent
        /// </summary>
        [DataMember(Name="FileContent", EmitDefaultValue=false)]
        public string FileContent { 
            get{ return _FileContent;}
            set
            {
                if (string.Equals(_FileContent, value, StringComparison.Ordinal))
                {
                    return;
                }
                _FileContent = value;
                OnPropertyChanged("FileContent");
            }
        }
        private string _FileContent;

        /// <summary>
        /// Gets or Sets ReplaceType
        /// </summary>
        [DataMember(Name="ReplaceType", EmitDefaultValue=false)]
        public ImportReplaceType ReplaceType { 
            get{ return _ReplaceType;}
            set
            {
                // Enum values compare by value, so reassigning the current mode is silent.
                if (_ReplaceType == value)
                {
                    return;
                }
                _ReplaceType = value;
                OnPropertyChanged("ReplaceType");
            }
        }
        private ImportReplaceType _ReplaceType;

        /// <summary>
        /// Gets or Sets Columns
        /// </summary>
        [DataMember(Name="Columns", EmitDefaultValue=false)]
        public ObservableCollection<ImportColumnConfig> Columns { 
            get{ return _Columns;}
            set
            {
                // Object.Equals only short-circuits when the same collection instance is assigned
                // again or both are null; adding or removing items inside the collection never
                // passes through this setter or raises PropertyChanged for Columns.
                if (Object.Equals(_Columns, value))
                {
                    return;
                }
                _Columns = value;
                OnPropertyChanged("Columns");
            }
        }
        private ObservableCollection<ImportColumnConfig> _Columns;


        /// <summary>
        /// Initializes a new instance of the <see cref="ImportSpecification" /> class.
        /// </summary>
        public ImportSpecification()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportSpecification" /> class.
        /// </summary>
        public ImportSpecification(string Name = default(string), bool? HaveHeader = default(bool?), bool? HavePointSplitChar = default(bool?), string Filename = default(string), string Separator = default(string), bool? CollapseEmpty = default(bool?), string PointSplitChar = default(string), string FileContent = default(string), ImportReplaceType ReplaceType = ImportReplaceType.ClearExisting, ObservableCollection<ImportColumnConfig> Columns = default(ObservableCollection<ImportColumnConfig>))
        {
            // Assignments go through the property setters, but no handler can be subscribed yet,
            // so no PropertyChanged event reaches anyone during construction.
            this.Name = Name;
            this.HaveHeader = HaveHeader;
            this.HavePointSplitChar = HavePointSplitChar;
            this.Filename = Filename;
            this.Separator = Separator;
            this.CollapseEmpty = CollapseEmpty;
            this.PointSplitChar = PointSplitChar;
            this.FileContent = FileContent;
            // The parameter default is ImportReplaceType.ClearExisting, which applies only to this
            // constructor; the parameterless constructor leaves the field at the enum's zero
            // value.
            this.ReplaceType = ReplaceType;
            this.Columns = Columns;
        }
        
        
        
        
        
        
        
        
        
        
        
        

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ImportSpecification {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  HaveHeader: ").Append(HaveHeader).Append("\n");
            sb.Append("  HavePointSplitChar: ").Append(HavePointSplitChar).Append("\n");
            sb.Append("  Filename: ").Append(Filename).Append("\n");
            sb.Append("  Separator: ").Append(Separator).Append("\n");
            sb.Append("  CollapseEmpty: ").Append(CollapseEmpty).Append("\n");
            sb.Append("  PointSplitChar: ").Append(PointSplitChar).Append("\n");
            sb.Append("  FileContent: ").Append(FileContent).Append("\n");
            sb.Append("  ReplaceType: ").Append(ReplaceType).Append("\n");
            // Append(object) writes the collection's own ToString, not its items, and a null
            // property appends nothing after the label; FileContent is written in full.
            sb.Append("  Columns: ").Append(Columns).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Serialization uses Newtonsoft with indentation, and the DataMember names define the
            // JSON keys; EmitDefaultValue=false lets null members be left out.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        // Override Equals() so we can compare objects for equality
        public override bool Equals(object obj)
        {
            return Equals(obj as ImportSpecification);
        }

        public virtual bool Equals(ImportSpecification other)
        {
            if (other == null)
            {
                return false;
            }
            // object.Equals here is reference identity, so two instances with identical field
            // values are unequal unless they are the same object.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            // Kept consistent with the identity-based Equals so hashed collections key on the
            // instance, not on its contents.
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other)
        {
            // Null passes straight through, so a null property on the source becomes null on the
            // target.
            if (other == null)
            {
                return other;
            }
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }
            // Every scalar property in this class lands here: a boxed bool? reports Boolean, a
            // primitive, ImportReplaceType is an enum, and strings are immutable, so returning the
            // same value is a full copy.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }
            // Any other type must expose a parameterless Copy method at run time, or the dynamic
            // call throws a RuntimeBinderException.
            var copiedProperty = (dynamic) other;
            // since we don't know the exact type of the property we need to invoke the Copy method through the DLR dynamic
            return copiedProperty.Copy();
        }


        // Allows deep copy
        public virtual void CopyFrom(ImportSpecification other)
        {
            // A null argument throws NullReferenceException here before any property changes. Each
            // assignment goes through the setter, so only properties whose value differs raise
            // PropertyChanged.
            Name = CopyProperty(other.Name);
            HaveHeader = CopyProperty(other.HaveHeader);
            HavePointSplitChar = CopyProperty(other.HavePointSplitChar);
            Filename = CopyProperty(other.Filename);
            Separator = CopyProperty(other.Separator);
            CollapseEmpty = CopyProperty(other.CollapseEmpty);
            PointSplitChar = CopyProperty(other.PointSplitChar);
            FileContent = CopyProperty(other.FileContent);
            ReplaceType = CopyProperty(other.ReplaceType);
            // Columns is not routed through CopyProperty; an existing collection is reused so any
            // code holding a reference to it or listening to its CollectionChanged keeps seeing
            // the same instance.
            if(Columns == null)
            {
                Columns = new ObservableCollection<ImportColumnConfig>();
            }
            // Clearing first means the result mirrors the source exactly; for example, a target
            // with 3 columns copied from a source with 2 ends with those 2 copies.
            Columns.Clear();
            // A null source collection leaves the target with an empty, non-null collection rather
            // than null.
            if(other.Columns != null)
            {
                foreach(var item in other.Columns)
                {
                    // Each column is cloned with ImportColumnConfig.Copy, so later edits to the
                    // source's column objects do not affect this instance; a null entry in the
                    // source list throws NullReferenceException.
                    Columns.Add(item.Copy());
                }
            }
        }

        public virtual ImportSpecification Copy()
        {
            // The fresh instance starts with Columns null, so CopyFrom always creates a new
            // collection for it, and the copy never shares the source's list.
            var copiedProperty = new ImportSpecification();
            copiedProperty.CopyFrom(this);
            return copiedProperty;
        }

        // Event for property Changes
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the delegate into a local first means a handler removed on another thread
            // between the null check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation of this object always yields an empty result and
            // passes.
            yield break;
        }
    }

}
