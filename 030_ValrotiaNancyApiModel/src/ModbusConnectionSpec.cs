using Valrotia.NancyApi.Client;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Connection description for the service. Its DataDomain is the default that each point map
    /// inherits unless the map declares its own. Only DataMember properties are serialized.
    /// Equality is instance identity, so two copies with the same content are not equal.
    /// </summary>
    [DataContract]
	public class ModbusConnectionSpec: IEquatable<ModbusConnectionSpec>, IValidatableObject, INotifyPropertyChanged {
		private string dataDomain;
		private ObservableCollection<ModbusPointOrRangeMap> points;

		/// <summary>
		/// Initializes a new instance of the <see cref="ModbusConnectionSpec" /> class.
		/// </summary>
		public ModbusConnectionSpec() {
    }
		/// <summary>
		/// Initializes a new instance of the <see cref="ModbusConnectionSpec" /> class.
		/// </summary>
		/// <param name="DataDomain">&#x60;ModbusConnectionSpec&#x60; and &#x60;Essn&#x60; must persist.  This DataDomain=Essn declaration is stick, and it is applied to all point-processors as long as they are within the same ModbusConnectionSpec domain.  Basically this means that for point ranges, if point processors do not declare a new DataDomain, then the DataDomain within the ModbusConnectionSpec serves as the default.  However, any point processor may declare a new DataDomain (or Essn) to override the default for itself, with the intent to expose heterogeneous point ranges from a single Modbus connection.</param>
		/// <param name="Points">Points (optional).</param>
		public ModbusConnectionSpec(
            string DataDomain = null, 
            ObservableCollection<ModbusPointOrRangeMap> Points = null)
		{
      this.DataDomain = DataDomain;
      this.Points = Points;
    }

		/// <summary>
		/// &#x60;ModbusConnectionSpec&#x60; and &#x60;Essn&#x60; must persist.  This DataDomain&#x3D;Essn declaration is stick, and it is applied to all point-processors as long as they are within the same ModbusConnectionSpec domain.  Basically this means that for point ranges, if point processors do not declare a new DataDomain, then the DataDomain within the ModbusConnectionSpec serves as the default.  However, any point processor may declare a new DataDomain (or Essn) to override the default for itself, with the intent to expose heterogeneous point ranges from a single Modbus connection.
		/// </summary>
		/// <value>&#x60;ModbusConnectionSpec&#x60; and &#x60;Essn&#x60; must persist.  This DataDomain&#x3D;Essn declaration is stick, and it is applied to all point-processors as long as they are within the same ModbusConnectionSpec domain.  Basically this means that for point ranges, if point processors do not declare a new DataDomain, then the DataDomain within the ModbusConnectionSpec serves as the default.  However, any point processor may declare a new DataDomain (or Essn) to override the default for itself, with the intent to expose heterogeneous point ranges from a single Modbus connection.</value>
		[DataMember(Name="DataDomain", EmitDefaultValue=false)]
		public string DataDomain {
			get {
				return dataDomain;
			}
			set {
				// Ordinal comparison counts null and null as equal, so setting the same text or
				// null again raises no notice. A change in case does raise one.
				if (string.Equals(dataDomain, value, StringComparison.Ordinal)) {
					return;
				}
				dataDomain = value;
				OnPropertyChanged("DataDomain");
			}
		}

		/// <summary>
		/// Points
		/// </summary>
		/// <value>Points</value>
		[DataMember(Name="Points", EmitDefaultValue=false)]
		public ObservableCollection<ModbusPointOrRangeMap> Points {
			get {
				return points;
			}
			set {
				// ObservableCollection does not override Equals, so this compares references.
				// Assigning a new collection with the same items still raises a notice. Adding or
				// removing items in the current collection raises no notice from this object.
				if (object.Equals(points, value)) {
					return;
				}
				points = value;
				OnPropertyChanged("Points");
			}
		}

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString() {
			const string indent = "  ";
			var sb = new StringBuilder();
			sb.Append("class ModbusConnectionSpec {\n");
			// StringBuilder appends nothing for null, so an unset DataDomain prints as an empty
			// value.
			sb.Append(indent).Append("DataDomain: ").Append(DataDomain).Append("\n");
			// ObservableCollection does not override ToString, so this prints the collection's
			// type name, not the points.
			sb.Append(indent).Append("Points: ").Append(Points).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}

  /// <summary>
  /// Returns the JSON string presentation of the object
  /// </summary>
  /// <returns>JSON string presentation of the object</returns>
  public string ToJson() {
			// Newtonsoft honors DataContract and DataMember here. A member with
			// EmitDefaultValue=false is left out while it is null.
			return JsonConvert.SerializeObject(this, Formatting.Indented);
		}

		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj) {
          return this.Equals(obj as ModbusConnectionSpec);
		}

		/// <summary>
		/// Returns true if ModbusConnectionSpec instances are equal
		/// </summary>
		/// <param name="other">Instance of ModbusConnectionSpec to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(ModbusConnectionSpec other) {
			if (other == null) {
				return false;
			}
      // object.Equals compares references, so this is true only when other is this same instance.
      return base.Equals(other);
		}

		/// <summary>
		/// Gets the hash code
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode() {
			// The hash matches reference equality, so it stays the same while properties change.
			return base.GetHashCode();
		}

		/// <summary>
		/// Null, primitive, enum and string values are returned unchanged. Any other value is
		/// duplicated through its own Copy method.
		/// </summary>
		private T CopyProperty<T>(T other) {
			if ((object)other == null) {
				return other;
			}

			var otherType = other.GetType();

			if (Nullable.GetUnderlyingType(otherType) != null) {
				otherType = Nullable.GetUnderlyingType(otherType);
			}

			if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string)) {
				return other;
			}

			// The call is bound at run time. A type without an accessible Copy method throws
			// RuntimeBinderException here.
			return ((dynamic)other).Copy();
		}

		/// <summary>
		/// Copies instances of ModbusConnectionSpec to the current instance
		/// </summary>
		/// <param name="other">Instance of ModbusConnectionSpec to be copied</param>
		public virtual void CopyFrom(ModbusConnectionSpec other) 
		{
			// other must not be null, or this line throws NullReferenceException.
			DataDomain = CopyProperty(other.DataDomain);
			// The existing collection is cleared and refilled rather than replaced. Handlers
			// watching it see the change, and the Points notice fires only when it was null.
			if (Points is null) {
				Points = new ObservableCollection<ModbusPointOrRangeMap>();
			}
			Points.Clear();
			// A null source leaves an empty collection, never null. JSON then shows an empty array
			// instead of omitting Points.
			if (other.Points != null) {
				foreach (var item in other.Points) {
					// Each item is duplicated by its own Copy, so the two specs share no point
					// map. A null item throws here.
					Points.Add(item.Copy());
				}
			}
		}

		/// <summary>
		/// Copies the current instance to a new instance
		/// </summary>
		/// <returns>A cloned instance</returns>
		public virtual ModbusConnectionSpec Copy()
		{
			// The new instance starts with no PropertyChanged subscribers. Handlers are not
			// carried over.
			var copyInstance = new ModbusConnectionSpec();
			copyInstance.CopyFrom(this);
			return copyInstance;
		}

		/// <summary>
		/// Event that fires after a property has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// This method is called by the Set accessor of each property.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName) {
			// Setters call this after the field is assigned, so handlers read the new value. With
			// no subscribers it does nothing.
			if (PropertyChanged != null) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

    /// <summary>
    /// There are no checks, so validation always succeeds.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            yield break;
    }
    }
}
