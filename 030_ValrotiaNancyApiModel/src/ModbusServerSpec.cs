/*
 * Describes one Modbus server by a data domain string and an observable list of
 * ModbusPointOrRangeMap entries; ModbusServerSettings copies specs of this type. Setters raise
 * PropertyChanged only on a real change, and DataDomain is compared ordinally. Copy builds a new
 * instance through CopyFrom, which clears and refills the point list with a copy of every map, so
 * a copied spec can be edited without touching the source.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Linq;

namespace Valrotia.NancyApi.Model
{
    [DataContract]
    public class ModbusServerSpec : IEquatable<ModbusServerSpec>, IValidatableObject, INotifyPropertyChanged
    {
        private string _dataDomain;
        private ObservableCollection<ModbusPointOrRangeMap> _points;

        [DataMember(Name="DataDomain", EmitDefaultValue=false)]
        public string DataDomain
        {
            get { return _dataDomain; }
            set
            {
                // The comparison is ordinal, so a change in case alone raises the event, while
                // setting null over null raises nothing.
                if (string.Equals(_dataDomain, value, StringComparison.Ordinal))
                    return;
                _dataDomain = value;
                OnPropertyChanged("DataDomain");
            }
        }

        [DataMember(Name="Points", EmitDefaultValue=false)]
        public ObservableCollection<ModbusPointOrRangeMap> Points
        {
            get { return _points; }
            set
            {
                // This check skips only the same collection instance. A different list with equal
                // contents still raises PropertyChanged.
                if (object.Equals(_points, value))
                    return;
                _points = value;
                OnPropertyChanged("Points");
            }
        }

        public ModbusServerSpec() {}

        public ModbusServerSpec(string DataDomain = null, ObservableCollection<ModbusPointOrRangeMap> Points = null)
        {
            
            this.DataDomain = DataDomain;
            
            this.Points = Points;
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ModbusServerSpec {\n");
            sb.Append("  DataDomain: ").Append(DataDomain).Append("\n");
            // Points is rendered by the collection's inherited ToString, which gives its type name
            // rather than the maps it holds.
            sb.Append("  Points: ").Append(Points).Append("\n");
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
            return this.Equals(obj as ModbusServerSpec);
        }

        /// <summary>
        /// Returns true if ModbusServerSpec instances are equal
        /// </summary>
        /// <param name="other">Instance of ModbusServerSpec to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ModbusServerSpec other)
        {
            if (other == null)
                return false;

            // object.Equals compares references, so a spec and its Copy are not equal even when
            // their points match.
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

        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;
                
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) {
                type = Nullable.GetUnderlyingType(type);
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            return ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(ModbusServerSpec other) {
            // DataDomain is a string, so CopyProperty returns the same reference, which is
            // harmless because strings are immutable.
            this.DataDomain = CopyProperty<string>(other.DataDomain);
                
            // Keeps the current collection instance when there is one, so CollectionChanged
            // subscribers see a reset followed by one add per point. PropertyChanged for Points
            // fires only when a null list is replaced.
            var _thisPoints = this.Points;
            if (_thisPoints == null)
                this.Points = _thisPoints = new ObservableCollection<ModbusPointOrRangeMap>();
            _thisPoints.Clear();
            if (other.Points != null) {
                foreach (var o in other.Points) {
                    // Each map is copied through its Copy, so the new list shares no map with the
                    // source. For example, three source points give three fresh maps, and a null
                    // entry would throw here.
                    _thisPoints.Add(o.Copy());
                }
            }
                
        }

        public virtual ModbusServerSpec Copy() {
            var o = new ModbusServerSpec();
            o.CopyFrom(this);
            return o;
        }

        #region Property changed event handling

        /// <summary>
        /// Event fired after any property of this object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName) 
        {
            // The local copy of the event keeps the null check and the call on the same delegate.
            var handler = PropertyChanged;
            if(handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        /// <summary>
        /// Yields no results, so any spec passes object-level validation.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
