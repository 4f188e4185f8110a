/*
 * Defines a serializable model holding sixteen optional settings: twelve strings and four nullable
 * flags, all null until set. Each public property wraps a private field and raises PropertyChanged
 * only when an assignment actually changes the stored value. The constructor, CopyFrom and outside
 * callers all write through those setters, so they share one change-notification path. ToString
 * builds a line-per-field text dump, ToJson serializes the instance with Newtonsoft.Json, and Copy
 * makes a fresh instance and fills it through CopyFrom. Equality and hashing are inherited from
 * object, so they compare references rather than field values, and validation always reports no
 * errors.
 */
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
    /// DataContract switches serialization to opt-in: only properties marked DataMember are
    /// written, under the lower-camel names given in their Name arguments. EmitDefaultValue=false
    /// leaves out any property that is still null.
    /// </summary>
    [DataContract]
    public class ODBCQueryDef :  IEquatable<ODBCQueryDef>, IValidatableObject, INotifyPropertyChanged
    {

        /// <summary>
        /// Backing fields start as null. Writing one of these fields directly instead of through
        /// its property would change the value without raising PropertyChanged.
        /// </summary>
        private string _DataSetPointName;
        private string _DomainSubstitute;
        private string _Label;
        private string _PointColumnName;
        private string _PointTransform;
        private string _QualityColumnName;
        private string _QualityTransform;
        private string _QueryString;
        private string _TimestampColumnName;
        private string _TimestampTransform;
        private string _ValueColumnName;
        private string _ValueTransform;
        /// <summary>
        /// The flags are nullable, so each has three states. Null means not provided and is omitted
        /// from serialized output like the null strings, while false is a real value that is still
        /// written.
        /// </summary>
        private bool? _IsExcelDataSet;
        private bool? _IsFullDataSet;
        private bool? _IsLocalTime;
        private bool? _IsOnePointPerRow;
        /// <summary>
        /// Initializes a new instance of the <see cref="ODBCQueryDef" /> class.
        /// </summary>
        public ODBCQueryDef()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ODBCQueryDef" /> class.
        /// </summary>
        /// <param name="DataSetPointName">DataSetPointName.</param>
        /// <param name="DomainSubstitute">DomainSubstitute.</param>
        /// <param name="Label">Label.</param>
        /// <param name="PointColumnName">PointColumnName.</param>
        /// <param name="PointTransform">PointTransform.</param>
        /// <param name="QualityColumnName">QualityColumnName.</param>
        /// <param name="QualityTransform">QualityTransform.</param>
        /// <param name="QueryString">QueryString.</param>
        /// <param name="TimestampColumnName">TimestampColumnName.</param>
        /// <param name="TimestampTransform">TimestampTransform.</param>
        /// <param name="ValueColumnName">ValueColumnName.</param>
        /// <param name="ValueTransform">ValueTransform.</param>
        /// <param name="IsExcelDataSet">IsExcelDataSet.</param>
        /// <param name="IsFullDataSet">IsFullDataSet.</param>
        /// <param name="IsLocalTime">IsLocalTime.</param>
        /// <param name="IsOnePointPerRow">IsOnePointPerRow.</param>
        public ODBCQueryDef(string DataSetPointName = null, string DomainSubstitute = null, string Label = null, string PointColumnName = null, string PointTransform = null, string QualityColumnName = null, string QualityTransform = null, string QueryString = null, string TimestampColumnName = null, string TimestampTransform = null, string ValueColumnName = null, string ValueTransform = null, bool? IsExcelDataSet = default(bool?), bool? IsFullDataSet = default(bool?), bool? IsLocalTime = default(bool?), bool? IsOnePointPerRow = default(bool?))
        {
            // Assigning through the properties rather than the fields keeps the constructor on the
            // same path as later edits. No handler can be attached yet, and nulls passed for
            // omitted arguments match the initial null fields, so nothing observable is raised
            // here.
            this.DataSetPointName = DataSetPointName;
            this.DomainSubstitute = DomainSubstitute;
            this.Label = Label;
            this.PointColumnName = PointColumnName;
            this.PointTransform = PointTransform;
            this.QualityColumnName = QualityColumnName;
            this.QualityTransform = QualityTransform;
            this.QueryString = QueryString;
            this.TimestampColumnName = TimestampColumnName;
            this.TimestampTransform = TimestampTransform;
            this.ValueColumnName = ValueColumnName;
            this.ValueTransform = ValueTransform;
            this.IsExcelDataSet = IsExcelDataSet;
            this.IsFullDataSet = IsFullDataSet;
            this.IsLocalTime = IsLocalTime;
            this.IsOnePointPerRow = IsOnePointPerRow;
        }
        
        /// <summary>
        /// Gets or Sets DataSetPointName
        /// </summary>
        [DataMember(Name="dataSetPointName", EmitDefaultValue=false)]
        public string DataSetPointName {
            get
            {
                return this._DataSetPointName;
            }
            set
            {
                // Ordinal comparison makes the event fire only on a character-level change.
                // Setting "abc" over "abc", or null over null, does nothing, while "abc" to "ABC"
                // raises PropertyChanged because the case differs.
                if (!string.Equals(this._DataSetPointName, value, StringComparison.Ordinal))
                {
                    this._DataSetPointName = value;
                    // The event is raised after the field is updated, so a handler that reads
                    // DataSetPointName sees the new value.
                    this.OnPropertyChanged("DataSetPointName");
                }
            }
        }
        /// <summary>
        /// Gets or Sets DomainSubstitute
        /// </summary>
        [DataMember(Name="domainSubstitute", EmitDefaultValue=false)]
        public string DomainSubstitute {
            get
            {
                return this._DomainSubstitute;
            }
            set
            {
                if (!string.Equals(this._DomainSubstitute, value, StringComparison.Ordinal))
                {
                    this._DomainSubstitute = value;
                    this.OnPropertyChanged("DomainSubstitute");
                }
            }
        }
        /// <summary>
        /// Gets or Sets Label
        /// </summary>
        [DataMember(Name="label", EmitDefaultValue=false)]
        public string Label {
            get
            {
                return this._Label;
            }
            set
            {
                if (!string.Equals(this._Label, value, StringComparison.Ordinal))
                {
                    this._Label = value;
                    this.OnPropertyChanged("Label");
                }
            }
        }
        /// <summary>
        /// Gets or Sets PointColumnName
        /// </summary>
        [DataMember(Name="pointColumnName", EmitDefaultValue=false)]
        public string PointColumnName {
            get
            {
                return this._PointColumnName;
            }
            set
            {
                if (!string.Equals(this._PointColumnName, value, StringComparison.Ordinal))
                {
                    this._PointColumnName = value;
                    this.OnPropertyChanged("PointColumnName");
                }
            }
        }
        /// <summary>
        /// Gets or Sets PointTransform
        /// </summary>
        [DataMember(Name="pointTransform", EmitDefaultValue=false)]
        public string PointTransform {
            get
            {
                return this._PointTransform;
            }
            set
            {
                if (!string.Equals(this._PointTransform, value, StringComparison.Ordinal))
                {
                    this._PointTransform = value;
                    this.OnPropertyChanged("PointTransform");
                }
            }
        }
        /// <summary>
        /// Gets or Sets QualityColumnName
        /// </summary>
        [DataMember(Name="qualityColumnName", EmitDefaultValue=false)]
        public string QualityColumnName {
            get
            {
                return this._QualityColumnName;
            }
            set
            {
                if (!string.Equals(this._QualityColumnName, value, StringComparison.Ordinal))
                {
                    this._QualityColumnName = value;
                    this.OnPropertyChanged("QualityColumnName");
                }
            }
        }
        /// <summary>
        /// Gets or Sets QualityTransform
        /// </summary>
        [DataMember(Name="qualityTransform", EmitDefaultValue=false)]
        public string QualityTransform {
            get
            {
                return this._QualityTransform;
            }
            set
            {
                if (!string.Equals(this._QualityTransform, value, StringComparison.Ordinal))
                {
                    this._QualityTransform = value;
                    this.OnPropertyChanged("QualityTransform");
                }
            }
        }
        /// <summary>
        /// Gets or Sets QueryString
        /// </summary>
        [DataMember(Name="queryString", EmitDefaultValue=false)]
        public string QueryString {
            get
            {
                return this._QueryString;
            }
            set
            {
                if (!string.Equals(this._QueryString, value, StringComparison.Ordinal))
                {
                    this._QueryString = value;
                    this.OnPropertyChanged("QueryString");
                }
            }
        }
        /// <summary>
        /// Gets or Sets TimestampColumnName
        /// </summary>
        [DataMember(Name="timestampColumnName", EmitDefaultValue=false)]
        public string TimestampColumnName {
            get
            {
                return this._TimestampColumnName;
            }
            set
            {
                if (!string.Equals(this._TimestampColumnName, value, StringComparison.Ordinal))
                {
                    this._TimestampColumnName = value;
                    this.OnPropertyChanged("TimestampColumnName");
                }
            }
        }
        /// <summary>
        /// Gets or Sets TimestampTransform
        /// </summary>
        [DataMember(Name="timestampTransform", EmitDefaultValue=false)]
        public string TimestampTransform {
            get
            {
                return this._TimestampTransform;
            }
            set
            {
                if (!string.Equals(this._TimestampTransform, value, StringComparison.Ordinal))
                {
                    this._TimestampTransform = value;
                    this.OnPropertyChanged("TimestampTransform");
                }
            }
        }
        /// <summary>
        /// Gets or Sets ValueColumnName
        /// </summary>
        [DataMember(Name="valueColumnName", EmitDefaultValue=false)]
        public string ValueColumnName {
            get
            {
                return this._ValueColumnName;
            }
            set
            {
                if (!string.Equals(this._ValueColumnName, value, StringComparison.Ordinal))
                {
                    this._ValueColumnName = value;
                    this.OnPropertyChanged("ValueColumnName");
                }
            }
        }
        /// <summary>
        /// Gets or Sets ValueTransform
        /// </summary>
        [DataMember(Name="valueTransform", EmitDefaultValue=false)]
        public string ValueTransform {
            get
            {
                return this._ValueTransform;
            }
            set
            {
                if (!string.Equals(this._ValueTransform, value, StringComparison.Ordinal))
                {
                    this._ValueTransform = value;
                    this.OnPropertyChanged("ValueTransform");
                }
            }
        }
        /// <summary>
        /// Gets or Sets IsExcelDataSet
        /// </summary>
        [DataMember(Name="isExcelDataSet", EmitDefaultValue=false)]
        public bool? IsExcelDataSet {
            get
            {
                return this._IsExcelDataSet;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and a null as unequal to any value.
                // Going from null to false therefore raises IsExcelDataSet, whereas false to false
                // does not.
                if (!Nullable.Equals(this._IsExcelDataSet, value))
                {
                    this._IsExcelDataSet = value;
                    this.OnPropertyChanged("IsExcelDataSet");
                }
            }
        }
        /// <summary>
        /// Gets or Sets IsFullDataSet
        /// </summary>
        [DataMember(Name="isFullDataSet", EmitDefaultValue=false)]
        public bool? IsFullDataSet {
            get
            {
                return this._IsFullDataSet;
            }
            set
            {
                if (!Nullable.Equals(this._IsFullDataSet, value))
                {
                    this._IsFullDataSet = value;
                    this.OnPropertyChanged("IsFullDataSet");
                }
            }
        }
        /// <summary>
        /// Gets or Sets IsLocalTime
        /// </summary>
        [DataMember(Name="isLocalTime", EmitDefaultValue=false)]
        public bool? IsLocalTime {
            get
            {
                return this._IsLocalTime;
            }
            set
            {
                if (!Nullable.Equals(this._IsLocalTime, value))
                {
                    this._IsLocalTime = value;
                    this.OnPropertyChanged("IsLocalTime");
                }
            }
        }
        /// <summary>
        /// Gets or Sets IsOnePointPerRow
        /// </summary>
        [DataMember(Name="isOnePointPerRow", EmitDefaultValue=false)]
        public bool? IsOnePointPerRow {
            get
            {
                return this._IsOnePointPerRow;
            }
            set
            {
                if (!Nullable.Equals(this._IsOnePointPerRow, value))
                {
                    this._IsOnePointPerRow = value;
                    this.OnPropertyChanged("IsOnePointPerRow");
                }
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each property gets its own line in fixed declaration order. A null string or null
            // flag appends nothing, leaving the text after the colon empty, and a set flag prints
            // as True or False.
            var sb = new StringBuilder();
            sb.Append("class ODBCQueryDef {\n");
            sb.Append("  DataSetPointName: ").Append(DataSetPointName).Append("\n");
            sb.Append("  DomainSubstitute: ").Append(DomainSubstitute).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            sb.Append("  PointColumnName: ").Append(PointColumnName).Append("\n");
            sb.Append("  PointTransform: ").Append(PointTransform).Append("\n");
            sb.Append("  QualityColumnName: ").Append(QualityColumnName).Append("\n");
            sb.Append("  QualityTransform: ").Append(QualityTransform).Append("\n");
            sb.Append("  QueryString: ").Append(QueryString).Append("\n");
            sb.Append("  TimestampColumnName: ").Append(TimestampColumnName).Append("\n");
            sb.Append("  TimestampTransform: ").Append(TimestampTransform).Append("\n");
            sb.Append("  ValueColumnName: ").Append(ValueColumnName).Append("\n");
            sb.Append("  ValueTransform: ").Append(ValueTransform).Append("\n");
            sb.Append("  IsExcelDataSet: ").Append(IsExcelDataSet).Append("\n");
            sb.Append("  IsFullDataSet: ").Append(IsFullDataSet).Append("\n");
            sb.Append("  IsLocalTime: ").Append(IsLocalTime).Append("\n");
            sb.Append("  IsOnePointPerRow: ").Append(IsOnePointPerRow).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET honours the DataContract and DataMember attributes, so the output uses the
            // camel-case member names with indented formatting. The PropertyChanged event is not a
            // data member and is not written.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast yields null for any object that is not an ODBCQueryDef, and the typed
            // overload then turns that null into false.
            return this.Equals(obj as ODBCQueryDef);
        }

        /// <summary>
        /// Returns true if ODBCQueryDef instances are equal
        /// </summary>
        /// <param name="other">Instance of ODBCQueryDef to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ODBCQueryDef other)
        {
            // A null argument never equals an existing instance.
            if (other == null)
                return false;

            // base.Equals is object reference equality, so two distinct instances with identical
            // field values compare unequal; only the same instance equals itself.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Uses the identity-based hash, matching Equals. The hash stays fixed when properties
            // are edited, so a mutated instance stays findable in a hash set.
            return base.GetHashCode();
        }

        /// <summary>
        /// Copy function (not a real copy constructor)
        /// </summary>
        /// <param name="other">Instance being copied</param>
        private T CopyProperty<T>(T other) {
            // Null is returned unchanged, so a field left unset in the source becomes unset in the
            // target.
            if (other == null)
                return other;

            Type type = other.GetType();

            // GetType on a boxed nullable reports the underlying type, so a bool? holding true
            // arrives as Boolean and this unwrap finds nothing to do for this class's flags.
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // Primitives, enums and strings are returned as they are because none of them can be
            // altered through a shared reference. Every non-null field of this class ends here;
            // for example, a query string or true comes back unchanged.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            
            // Any other type is copied by calling its own Copy method, resolved at run time
            // through dynamic binding. A type without an accessible Copy method fails here with a
            // runtime binder exception rather than at compile time.
            return ((dynamic)other).Copy();
        }

        /// <summary>
        /// Overwrites every property of this instance with the source's values, including resetting
        /// to null any property the source leaves null. The argument must not be null, since each
        /// line dereferences it. Each assignment goes through a setter, so this instance's
        /// subscribers hear about every property whose value actually changes.
        /// </summary>
        public virtual void CopyFrom(ODBCQueryDef other)
        {
            this.DataSetPointName = this.CopyProperty(other.DataSetPointName);
            this.DomainSubstitute = this.CopyProperty(other.DomainSubstitute);
            this.Label = this.CopyProperty(other.Label);
            this.PointColumnName = this.CopyProperty(other.PointColumnName);
            this.PointTransform = this.CopyProperty(other.PointTransform);
            this.QualityColumnName = this.CopyProperty(other.QualityColumnName);
            this.QualityTransform = this.CopyProperty(other.QualityTransform);
            this.QueryString = this.CopyProperty(other.QueryString);
            this.TimestampColumnName = this.CopyProperty(other.TimestampColumnName);
            this.TimestampTransform = this.CopyProperty(other.TimestampTransform);
            this.ValueColumnName = this.CopyProperty(other.ValueColumnName);
            this.ValueTransform = this.CopyProperty(other.ValueTransform);
            this.IsExcelDataSet = this.CopyProperty(other.IsExcelDataSet);
            this.IsFullDataSet = this.CopyProperty(other.IsFullDataSet);
            this.IsLocalTime = this.CopyProperty(other.IsLocalTime);
            this.IsOnePointPerRow = this.CopyProperty(other.IsOnePointPerRow);
        }

        /// <summary>
        /// Produces a separate instance with the same field values. Event subscribers are not
        /// carried over because only properties are copied.
        /// </summary>
        public virtual ODBCQueryDef Copy()
        {
            // The parameterless constructor gives all-null fields, which CopyFrom then fills. The
            // new object has no handlers yet, so its change events reach no one.
            ODBCQueryDef obj = new ODBCQueryDef();
            obj.CopyFrom(this);
            return obj;
        }

    #region INotifyPropertyChanged
    /// <summary>
    /// Raised by each property setter after a changed value is stored. The event argument carries
    /// the property name as a string literal spelled exactly like the property.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <param name="propertyName"></param>
    public virtual void OnPropertyChanged(string propertyName)
    {
        // The null check skips raising when no handler is subscribed. Because this method is
        // virtual, a subclass can override it to intercept every change notification.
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
            // No rules are checked, so any combination of values, including all nulls, is reported
            // as valid.
            yield break;
        }
    }
}
