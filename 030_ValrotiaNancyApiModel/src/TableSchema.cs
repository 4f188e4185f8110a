using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ 
	/// <summary>
	/// Only DataMember properties are serialised. While Columns is null it is left out of the JSON,
	/// because EmitDefaultValue is false.
	/// </summary>
	[DataContract]
	public class TableSchema : IEquatable<TableSchema>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
		private System.Collections.ObjectModel.ObservableCollection<ColumnSchema> columns;

        public TableSchema() { }

        public TableSchema(System.Collections.ObjectModel.ObservableCollection<ColumnSchema> Columns = null)
        {
			
			this.Columns = Columns;
        }
        
		/// <summary>
		/// Gets or Sets Columns
		/// </summary>
		[DataMember(Name="Columns", EmitDefaultValue=false)]
		public System.Collections.ObjectModel.ObservableCollection<ColumnSchema> Columns
		{
			get { return this.columns; }
			set 
			{ 
				// ObservableCollection compares by reference. Any other instance raises the event
				// even when it holds the same columns, and adding or removing items inside the
				// collection never does.
				if(object.Equals(this.columns, value)) {
					return;
				}
				this.columns = value;
				this.OnPropertyChanged("Columns");
			}
		}
		
		
		

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class TableSchema {\n");
            
            sb.Append("  Columns: ").Append(this.Columns).Append("\n");
            
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as TableSchema);
        }

        /// <summary>
        /// Returns true if TableSchema instances are equal
        /// </summary>
        /// <param name="other">Instance of TableSchema to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(TableSchema other)
        {
            if (other == null)
                return false;
            // Equality and hash code are by identity, so a Copy() is never equal to its source.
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
		///  Create a copy of the passed in value
		/// </summary>
		/// <returns>Copy of the value</returns>
		private T CopyProperty<T>(T other) 
        {
            if(other == null)
                return other;
			Type type = other.GetType();
			if (Nullable.GetUnderlyingType(type) != null) {
				type = Nullable.GetUnderlyingType(type);
			}
			
            if(type.IsPrimitive || type.IsEnum || type == typeof(string))
      			return other;
            // Any type other than a primitive, enum or string must have a public Copy() method
            // bound at run time, or this throws.
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Clone/create a copy of the passed in object
        /// </summary>
        /// <param name="Object to be copied"></param>
        public virtual void CopyFrom(TableSchema other)
        {
			// The existing collection is reused, so its subscribers see a reset followed by adds.
			// A Copy() of a schema whose Columns is null ends with an empty list, which is
			// serialised as [] instead of being left out.
			if(this.Columns == null) {
				this.Columns = new ObservableCollection<ColumnSchema>();
			}
			// Clear runs before the source is read, so copying an instance into itself leaves it
			// with no columns.
			this.Columns.Clear();
        	if(other.Columns != null) {
				foreach(ColumnSchema _item in other.Columns) {
					// A null item in the source list throws here.
					this.Columns.Add(_item.Copy());
				}
			}
		}
		
		/// <summary>
		/// Create a copy of this instance
		/// </summary>
		public virtual TableSchema Copy()
		{
			TableSchema copy = new TableSchema();
			copy.CopyFrom(this);
			return copy;
		}
        
        
		/// <summary>
        /// Property Changed Event Handler
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property Changed default handler
        /// </summary>
        /// <param name="Property Name"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="Validation context"></param>
        /// <returns>Validation result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // No rules are checked; every instance passes validation.
            yield break;
        }
	}
}
