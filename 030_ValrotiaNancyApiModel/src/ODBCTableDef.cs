using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Describes how points are written to one table. Insert and update are independent nullable
    /// flags, and nothing here requires either to be set or stops both being true.
    /// </summary>
    [DataContract]
    public class ODBCTableDef :  IEquatable<ODBCTableDef>, IValidatableObject, INotifyPropertyChanged
    {

        private bool? _IsUpdate;
        private bool? _IsInsert;
        private string _Tablename;
        private ODBCPointSet _ODBCPointSet;
        /// <summary>
        /// Initializes a new instance of the <see cref="ODBCTableDef" /> class.
        /// </summary>
        public ODBCTableDef()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ODBCTableDef" /> class.
        /// </summary>
        /// <param name="IsUpdate">IsUpdate.</param>
        /// <param name="IsInsert">IsInsert.</param>
        /// <param name="Tablename">Tablename.</param>
        /// <param name="ODBCPointSet">ODBCPointSet.</param>
        public ODBCTableDef(bool? IsUpdate = default(bool?), bool? IsInsert = default(bool?), string Tablename = null, ODBCPointSet ODBCPointSet = null)
        {
            this.IsUpdate = IsUpdate;
            this.IsInsert = IsInsert;
            this.Tablename = Tablename;
            this.ODBCPointSet = ODBCPointSet;
        }
        
        /// <summary>
        /// Gets or Sets IsUpdate
        /// </summary>
        [DataMember(Name="IsUpdate", EmitDefaultValue=false)]
        public bool? IsUpdate {
            get
            {
                return this._IsUpdate;
            }
            set
            {
                if (!Nullable.Equals(this._IsUpdate, value))
                {
                    this._IsUpdate = value;
                    this.OnPropertyChanged("IsUpdate");
                }
            }
        }
        /// <summary>
        /// Gets or Sets IsInsert
        /// </summary>
        [DataMember(Name="IsInsert", EmitDefaultValue=false)]
        public bool? IsInsert {
            get
            {
                return this._IsInsert;
            }
            set
            {
                if (!Nullable.Equals(this._IsInsert, value))
                {
                    this._IsInsert = value;
                    this.OnPropertyChanged("IsInsert");
                }
            }
        }
        /// <summary>
        /// Gets or Sets Tablename
        /// </summary>
        [DataMember(Name="tablename", EmitDefaultValue=false)]
        public string Tablename {
            get
            {
                return this._Tablename;
            }
            set
            {
                if (!string.Equals(this._Tablename, value, StringComparison.Ordinal))
                {
                    this._Tablename = value;
                    this.OnPropertyChanged("Tablename");
                }
            }
        }
        /// <summary>
        /// Gets or Sets ODBCPointSet
        /// </summary>
        [DataMember(Name="ODBCPointSet", EmitDefaultValue=false)]
        public ODBCPointSet ODBCPointSet {
            get
            {
                return this._ODBCPointSet;
            }
            set
            {
                // The same instance, or null on both sides, counts as no change; otherwise the
                // decision rests on ODBCPointSet's Equals. Edits made inside the current point set
                // raise nothing here.
                if (!object.Equals(this._ODBCPointSet, value))
                {
                    this._ODBCPointSet = value;
                    this.OnPropertyChanged("ODBCPointSet");
                }
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ODBCTableDef {\n");
            sb.Append("  IsUpdate: ").Append(IsUpdate).Append("\n");
            sb.Append("  IsInsert: ").Append(IsInsert).Append("\n");
            sb.Append("  Tablename: ").Append(Tablename).Append("\n");
            // The point set appears through its own ToString, and as blank when it is null.
            sb.Append("  ODBCPointSet: ").Append(ODBCPointSet).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Wire names are case-sensitive as written: "IsUpdate", "IsInsert" and "ODBCPointSet"
            // keep a capital first letter while "tablename" is lower case, and renaming any of
            // them changes the JSON. Null members are left out.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ODBCTableDef);
        }

        /// <summary>
        /// Returns true if ODBCTableDef instances are equal
        /// </summary>
        /// <param name="other">Instance of ODBCTableDef to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ODBCTableDef other)
        {
            if (other == null)
                return false;

            // Equality is object identity, so two definitions with the same table and point set
            // still compare unequal.
            return 
                base.Equals(other);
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
        /// Copy function (not a real copy constructor)
        /// </summary>
        /// <param name="other">Instance being copied</param>
        private T CopyProperty<T>(T other) {
            if (other == null)
                return other;

            Type type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            
            // ODBCPointSet is the only member that reaches this line. Copying a table definition
            // therefore needs that type to expose a Copy(); without one this throws
            // RuntimeBinderException.
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Throws NullReferenceException on a null source. PropertyChanged fires once for each
        /// property whose value actually changes.
        /// </summary>
        public virtual void CopyFrom(ODBCTableDef other)
        {
            this.IsUpdate = this.CopyProperty(other.IsUpdate);
            this.IsInsert = this.CopyProperty(other.IsInsert);
            this.Tablename = this.CopyProperty(other.Tablename);
            this.ODBCPointSet = this.CopyProperty(other.ODBCPointSet);
        }

        public virtual ODBCTableDef Copy()
        {
            ODBCTableDef obj = new ODBCTableDef();
            obj.CopyFrom(this);
            return obj;
        }

    #region INotifyPropertyChanged
    public event PropertyChangedEventHandler PropertyChanged;

    /// <param name="propertyName"></param>
    public virtual void OnPropertyChanged(string propertyName)
    {
        if (this.PropertyChanged != null)
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so validation always succeeds whatever the flags and table name
            // hold.
            yield break;
        }
    }
}
