using System;
using System.Text;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Model for consuming a large set of points
    /// </summary>
    [DataContract]
    public class ODBCPointSet :  IEquatable<ODBCPointSet>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Defines if the data types should be respected
        /// </summary>
        /// <value>Defines if the data types should be respected</value>
        
        [DataMember(Name="types_fixed", EmitDefaultValue=false)]
        public bool? TypesFixed { get{ return _TypesFixed;} set { if(!Object.Equals(_TypesFixed, value)) { _TypesFixed = value; OnPropertyChanged("TypesFixed"); } } }
        private bool? _TypesFixed;
        /// <summary>
        /// Gets or Sets ODBCPoints
        /// </summary>
        [DataMember(Name="ODBCPoints", EmitDefaultValue=false)]
        public ObservableCollection<ODBCPoint> ODBCPoints { get{ return _ODBCPoints;} set { if(!Object.Equals(_ODBCPoints, value)) { _ODBCPoints = value; OnPropertyChanged("ODBCPoints"); } } }
        /// <summary>
        /// The setter compares collections by reference, so PropertyChanged fires only when a
        /// different collection is assigned. Adding or removing points raises the collection's own
        /// CollectionChanged instead.
        /// </summary>
        private ObservableCollection<ODBCPoint> _ODBCPoints;
    /// <summary>
    /// Initializes a new instance of the <see cref="ODBCPointSet" /> class.
    /// </summary>
        public ODBCPointSet()
        {
        }
    /// <summary>
    /// Initializes a new instance of the <see cref="ODBCPointSet" /> class.
    /// </summary>
    /// <param name="TypesFixed">Defines if the data types should be respected.</param>
    /// <param name="ODBCPoints">ODBCPoints.</param>
        public ODBCPointSet(bool? TypesFixed = null, ObservableCollection<ODBCPoint> ODBCPoints = null)
        {
            this.TypesFixed = TypesFixed;
            this.ODBCPoints = ODBCPoints;
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ODBCPointSet {\n");
                sb.Append("  TypesFixed: ").Append(TypesFixed).Append("\n");
                // ObservableCollection does not override ToString, so this prints the collection's
                // type name, not the points.
                sb.Append("  ODBCPoints: ").Append(ODBCPoints).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Each point is written under its own DataMember names, and a null TypesFixed or
            // ODBCPoints is left out.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ODBCPointSet);
        }

        /// <summary>
        /// Returns true if ODBCPointSet instances are equal
        /// </summary>
        /// <param name="other">Instance of ODBCPointSet to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ODBCPointSet other)
        {
            // Reference equality, as in ODBCPoint: two sets with the same contents are not equal
            // unless they are the same instance.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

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

        public virtual void CopyFrom(ODBCPointSet other)
        {
            this.TypesFixed = CopyProperty(other.TypesFixed);
              
            // The existing collection is refilled in place rather than replaced, so
            // CollectionChanged subscribers stay attached. Clear raises a Reset and each Add
            // raises an Add. A new collection is created only when none exists, and that
            // assignment raises PropertyChanged for ODBCPoints.
            ObservableCollection<ODBCPoint> temp_ODBCPoints = ODBCPoints;
            if (temp_ODBCPoints == null){
                ODBCPoints = temp_ODBCPoints = new ObservableCollection<ODBCPoint>();
            }
            temp_ODBCPoints.Clear();
            // A null source list leaves this set with an empty list, not null. Each point is
            // copied through ODBCPoint.Copy, so later edits to one set's points do not reach the
            // other. A null entry in the source throws.
            if (other.ODBCPoints != null){
               foreach (var item in other.ODBCPoints){
                  temp_ODBCPoints.Add(item.Copy());
               }
            }
        }

        /// <summary>
        /// The copy gets its own collection and its own point instances, and PropertyChanged
        /// handlers are not copied.
        /// </summary>
        public virtual ODBCPointSet Copy()
        {
            ODBCPointSet rhs = new ODBCPointSet();
            rhs.CopyFrom(this);
            return rhs;
        }

        /// <summary>
        /// Triggers the PropertyChanged event
        /// </summary>
        virtual public void OnPropertyChanged(string propertyName)
        {
            // The handler is read into a local so that an unsubscribe on another thread cannot
            // null it between the check and the call.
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
