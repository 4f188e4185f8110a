using System;
using System.Text;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Model for a point that will be consumed by the ODBC apis
    /// </summary>
    [DataContract]
    public class ODBCPoint :  IEquatable<ODBCPoint>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Defines the data type
        /// </summary>
        /// <value>Defines the data type</value>
        
        [DataMember(Name="AsString", EmitDefaultValue=false)]
        public bool? AsString { get{ return _AsString;} set { if(!Object.Equals(_AsString, value)) { _AsString = value; OnPropertyChanged("AsString"); } } }
        /// <summary>
        /// Every setter in this class raises PropertyChanged only when Object.Equals reports a
        /// different value, so assigning the same value, or null over null, raises nothing.
        /// </summary>
        private bool? _AsString;
        /// <summary>
        /// Gets or Sets Collength
        /// </summary>
        [DataMember(Name="collength", EmitDefaultValue=false)]
        public int? Collength { get{ return _Collength;} set { if(!Object.Equals(_Collength, value)) { _Collength = value; OnPropertyChanged("Collength"); } } }
        private int? _Collength;
        /// <summary>
        /// Gets or Sets Colname
        /// </summary>
        [DataMember(Name="colname", EmitDefaultValue=false)]
        public string Colname { get{ return _Colname;} set { if(!Object.Equals(_Colname, value)) { _Colname = value; OnPropertyChanged("Colname"); } } }
        private string _Colname;
        /// <summary>
        /// Gets or Sets Coltypename
        /// </summary>
        [DataMember(Name="coltypename", EmitDefaultValue=false)]
        public string Coltypename { get{ return _Coltypename;} set { if(!Object.Equals(_Coltypename, value)) { _Coltypename = value; OnPropertyChanged("Coltypename"); } } }
        private string _Coltypename;
        /// <summary>
        /// Defines whether the data is a primary key
        /// </summary>
        /// <value>Defines whether the data is a primary key</value>
        
        [DataMember(Name="IsKey", EmitDefaultValue=false)]
        public bool? IsKey { get{ return _IsKey;} set { if(!Object.Equals(_IsKey, value)) { _IsKey = value; OnPropertyChanged("IsKey"); } } }
        private bool? _IsKey;
        /// <summary>
        /// the point name
        /// </summary>
        /// <value>the point name</value>
        
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get{ return _Name;} set { if(!Object.Equals(_Name, value)) { _Name = value; OnPropertyChanged("Name"); } } }
        private string _Name;
        /// <summary>
        /// the point database title
        /// </summary>
        /// <value>the point database title</value>
        
        [DataMember(Name="property", EmitDefaultValue=false)]
        public string Property { get{ return _Property;} set { if(!Object.Equals(_Property, value)) { _Property = value; OnPropertyChanged("Property"); } } }
        private string _Property;
        /// <summary>
        /// Gets or Sets Xform
        /// </summary>
        [DataMember(Name="xform", EmitDefaultValue=false)]
        public string Xform { get{ return _Xform;} set { if(!Object.Equals(_Xform, value)) { _Xform = value; OnPropertyChanged("Xform"); } } }
        private string _Xform;
    /// <summary>
    /// Initializes a new instance of the <see cref="ODBCPoint" /> class.
    /// </summary>
        public ODBCPoint()
        {
        }
    /// <summary>
    /// Initializes a new instance of the <see cref="ODBCPoint" /> class.
    /// </summary>
    /// <param name="AsString">Defines the data type.</param>
    /// <param name="Collength">Collength.</param>
    /// <param name="Colname">Colname.</param>
    /// <param name="Coltypename">Coltypename.</param>
    /// <param name="IsKey">Defines whether the data is a primary key.</param>
    /// <param name="Name">the point name.</param>
    /// <param name="Property">the point database title.</param>
    /// <param name="Xform">Xform.</param>
        public ODBCPoint(bool? AsString = null, int? Collength = null, string Colname = null, string Coltypename = null, bool? IsKey = null, string Name = null, string Property = null, string Xform = null)
        {
            // These assignments go through the setters and so call OnPropertyChanged, but no
            // handler can be subscribed yet inside the constructor, so no event reaches anyone.
            this.AsString = AsString;
            this.Collength = Collength;
            this.Colname = Colname;
            this.Coltypename = Coltypename;
            this.IsKey = IsKey;
            this.Name = Name;
            this.Property = Property;
            this.Xform = Xform;
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null field appends nothing, so an unset value shows as an empty string after its
            // label; a set boolean shows as True or False.
            var sb = new StringBuilder();
            sb.Append("class ODBCPoint {\n");
                sb.Append("  AsString: ").Append(AsString).Append("\n");
                sb.Append("  Collength: ").Append(Collength).Append("\n");
                sb.Append("  Colname: ").Append(Colname).Append("\n");
                sb.Append("  Coltypename: ").Append(Coltypename).Append("\n");
                sb.Append("  IsKey: ").Append(IsKey).Append("\n");
                sb.Append("  Name: ").Append(Name).Append("\n");
                sb.Append("  Property: ").Append(Property).Append("\n");
                sb.Append("  Xform: ").Append(Xform).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json follows the DataContract attributes: only DataMember properties are
            // written, under their Name values such as "colname", and EmitDefaultValue=false
            // leaves out null members.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Any argument that is not an ODBCPoint, including null, becomes null here and so
            // compares unequal.
            return this.Equals(obj as ODBCPoint);
        }

        /// <summary>
        /// Returns true if ODBCPoint instances are equal
        /// </summary>
        /// <param name="other">Instance of ODBCPoint to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ODBCPoint other)
        {
            // base.Equals is Object.Equals, so equality is by reference: two points with identical
            // fields are equal only if they are the same instance.
            return base.Equals(other);
        }

        /// <summary>
        /// Left on the Object hash so that it agrees with the reference equality above.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Null is returned as is, and primitives, enums and strings are returned unchanged because
        /// a copy cannot be altered through them. Any other type is copied by a Copy method bound
        /// at run time through dynamic, which throws if the type has no such method. Every member
        /// of this class takes the first two paths.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null){
                return other;
            }
            Type type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null){
                type = Nullable.GetUnderlyingType(type);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)){
                return other;
            }
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Throws NullReferenceException when other is null. Each assignment goes through a setter,
        /// so this instance raises PropertyChanged for every field whose value differs from the one
        /// in other.
        /// </summary>
        public virtual void CopyFrom(ODBCPoint other)
        {
            this.AsString = CopyProperty(other.AsString);
              
            this.Collength = CopyProperty(other.Collength);
              
            this.Colname = CopyProperty(other.Colname);
              
            this.Coltypename = CopyProperty(other.Coltypename);
              
            this.IsKey = CopyProperty(other.IsKey);
              
            this.Name = CopyProperty(other.Name);
              
            this.Property = CopyProperty(other.Property);
              
            this.Xform = CopyProperty(other.Xform);
        }

        /// <summary>
        /// The new instance starts with no PropertyChanged subscribers, and handlers on this
        /// instance are not carried over.
        /// </summary>
        public virtual ODBCPoint Copy()
        {
            ODBCPoint rhs = new ODBCPoint();
            rhs.CopyFrom(this);
            return rhs;
        }

        /// <summary>
        /// Triggers the PropertyChanged event
        /// </summary>
        virtual public void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means that a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            var handler = this.PropertyChanged;
            if (handler != null)
               handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// No rules are checked, so validation always succeeds with no results.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
}
}
