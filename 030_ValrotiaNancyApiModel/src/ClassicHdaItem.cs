using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using OpenAPIDateConverter = Valrotia.NancyApi.Client.OpenAPIDateConverter;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Model of one item on a history server. Every property setter raises PropertyChanged only
    /// when the value changes. Null properties are left out of the serialized data because of
    /// EmitDefaultValue=false.
    /// </summary>
    [DataContract]
    public class ClassicHdaItem :  IEquatable<ClassicHdaItem>, IValidatableObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // probably better to use default INotifyPropertyChange implementation 
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is read into a local first, so a subscriber leaving on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged; 
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicHdaItem" /> class.
        /// </summary>
        public ClassicHdaItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicHdaItem" /> class.
        /// </summary>
        /// <param name="ParentLabel">ParentLabel.</param>
        /// <param name="Flags">Flags.</param>
        /// <param name="PropId">PropId.</param>
        /// <param name="ItemName">ItemName.</param>
        /// <param name="PointName">PointName.</param>
        /// <param name="Path">Path.</param>
        public ClassicHdaItem(string ParentLabel = default(string), int? Flags = default(int?), int? PropId = default(int?), string ItemName = default(string), string PointName = default(string), ObservableCollection<string> Path = default(ObservableCollection<string>))
        {
            // Assigning through the properties raises PropertyChanged during construction, but
            // nobody can have subscribed yet, so no event is observed.
            this.ParentLabel = ParentLabel;
            this.Flags = Flags;
            this.PropId = PropId;
            this.ItemName = ItemName;
            this.PointName = PointName;
            this.Path = Path;
        }

        /// <summary>
        /// Gets or Sets ParentLabel
        /// </summary>
        [DataMember(Name="ParentLabel", EmitDefaultValue=false)]
        public string ParentLabel {
            get { return _ParentLabel;}
            set
            {
                // Ordinal comparison means values that differ only in case or culture still count
                // as a change and raise the event.
                if (!string.Equals(_ParentLabel, value, StringComparison.Ordinal))
                {
        		    _ParentLabel = value;
        		    OnPropertyChanged("ParentLabel");
                }
            }
        }
        private string _ParentLabel;

        /// <summary>
        /// Gets or Sets Flags
        /// </summary>
        [DataMember(Name="Flags", EmitDefaultValue=false)]
        public int? Flags {
            get { return _Flags;}
            set
            {
                // Nullable.Equals treats two nulls as equal and a null against a value as
                // different. Going from 0 to null therefore raises the event.
                if (!Nullable.Equals(_Flags, value))
                {
        		    _Flags = value;
        		    OnPropertyChanged("Flags");
                }
            }
        }
        private int? _Flags;

        /// <summary>
        /// Gets or Sets PropId
        /// </summary>
        [DataMember(Name="PropId", EmitDefaultValue=false)]
        public int? PropId {
            get { return _PropId;}
            set
            {
                if (!Nullable.Equals(_PropId, value))
                {
        		    _PropId = value;
        		    OnPropertyChanged("PropId");
                }
            }
        }
        private int? _PropId;

        /// <summary>
        /// Gets or Sets ItemName
        /// </summary>
        [DataMember(Name="ItemName", EmitDefaultValue=false)]
        public string ItemName {
            get { return _ItemName;}
            set
            {
                if (!string.Equals(_ItemName, value, StringComparison.Ordinal))
                {
        		    _ItemName = value;
        		    OnPropertyChanged("ItemName");
                }
            }
        }
        private string _ItemName;

        /// <summary>
        /// Gets or Sets PointName
        /// </summary>
        [DataMember(Name="PointName", EmitDefaultValue=false)]
        public string PointName {
            get { return _PointName;}
            set
            {
                if (!string.Equals(_PointName, value, StringComparison.Ordinal))
                {
        		    _PointName = value;
        		    OnPropertyChanged("PointName");
                }
            }
        }
        private string _PointName;

        /// <summary>
        /// Gets or Sets Path
        /// </summary>
        [DataMember(Name="Path", EmitDefaultValue=false)]
        public ObservableCollection<string> Path {
            get { return _Path;}
            set
            {
                // Object.Equals on the collection compares references. Assigning a different
                // collection with the same items still raises "Path", and changing items inside
                // the current one never does.
                if (!Object.Equals(_Path, value))
                {
        		    _Path = value;
        		    OnPropertyChanged("Path");
                }
            }
        }
        private ObservableCollection<string> _Path;
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ClassicHdaItem {\n");
            sb.Append("  ParentLabel: ").Append(ParentLabel).Append("\n");
            sb.Append("  Flags: ").Append(Flags).Append("\n");
            sb.Append("  PropId: ").Append(PropId).Append("\n");
            sb.Append("  ItemName: ").Append(ItemName).Append("\n");
            sb.Append("  PointName: ").Append(PointName).Append("\n");
            sb.Append("  Path: ").Append(Path).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Serialization uses the DataMember names and skips null members, so an item with only
            // ItemName set produces a single-field JSON object.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ClassicHdaItem);
        }

        /// <summary>
        /// Returns true if ClassicHdaItem instances are equal
        /// </summary>
        /// <param name="other">Instance of ClassicHdaItem to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ClassicHdaItem other)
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


        /// <summary>
        /// Returns null, primitives, enums and strings as they are, because these cannot be changed
        /// through a shared reference. Any other type must expose a parameterless Copy method. It
        /// is resolved at run time through dynamic, so a type without one fails only when this is
        /// called.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if(other == null)
            {
                return other;
            }
            Type propType = other.GetType();
            // GetType on a boxed nullable gives the underlying type. This unwrap keeps int? values
            // such as Flags on the pass-through branch instead of the Copy call.
            if(Nullable.GetUnderlyingType(propType) != null)
            {
                propType = Nullable.GetUnderlyingType(propType);
            }

            if(propType.IsPrimitive || propType.IsEnum || propType == typeof(string))
            {
                return other;
            }
            else
            {
                return (T)((dynamic)other).Copy();
            }
        }

        /// <summary>
        /// Validate the properties based on DataAnnotations in the Swagger/OpenAPI specification
        /// </summary>
        /// <param name="validationContext"></param>
        /// <returns></returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
             yield break;
        }

        /// <summary>
        /// A function to copy the values from one object to another
        /// </summary>
        /// <param name="other">Object being copied from</param>
        public virtual void CopyFrom(ClassicHdaItem other)
        {
            // Each assignment goes through the property setter, so only fields whose value
            // actually differs raise PropertyChanged. A null other throws NullReferenceException
            // here before anything is copied.
            ParentLabel = this.CopyProperty(other.ParentLabel);
            Flags = this.CopyProperty(other.Flags);
            PropId = this.CopyProperty(other.PropId);
            ItemName = this.CopyProperty(other.ItemName);
            PointName = this.CopyProperty(other.PointName);
            // Path is reused rather than replaced when it already exists, so anyone holding the
            // old collection or listening to its change events sees the new contents and no "Path"
            // property change is raised. It is only raised when Path was null and gets a fresh
            // collection.
            if(Path == null)
            {
                Path = new ObservableCollection<string>();
            }
            // Clearing before adding makes this a replacement, not a merge. When other.Path is
            // null, an existing Path ends up empty rather than null.
            Path.Clear();
            if(other.Path != null)
            {
                // Items are strings, so adding them shares the same values. Later edits to either
                // collection do not affect the other.
                foreach (string item in other.Path)
                    Path.Add(item);
            }
            
        }

        /// <summary>
        /// A function to create a copy of an object
        /// </summary>
        public virtual ClassicHdaItem Copy()
        {
            // A new instance has no subscribers yet, so the setters inside CopyFrom raise no
            // events on the copy.
            ClassicHdaItem copiedThing = new ClassicHdaItem();
            copiedThing.CopyFrom(this);
            return copiedThing;
        }
    }
}
