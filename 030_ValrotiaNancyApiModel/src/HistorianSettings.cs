using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Class for Historian Settings
    /// </summary>
    [DataContract]
    public class HistorianSettings:  IEquatable<HistorianSettings>, IValidatableObject, INotifyPropertyChanged
    {
        private string _historianType;
        private bool? _isEnabled;
        private string _label;
        private ObservableCollection<string> _points;
        private ObservableCollection<SettingsProperty> _properties;
        private HistorianDeadband _deadband;

        /// <summary>
        /// Initializes a new instance of the <see cref="HistorianSettings" /> class.
        /// </summary>
        public HistorianSettings()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistorianSettings" /> class.
        /// </summary>
        /// <param name="HistorianType">Type of Historian</param>
        /// <param name="IsEnabled">Whether this Historian is enabled</param>
        /// <param name="Label">Label (only valid for OsiSoft)</param>
        /// <param name="Points">List of Points assigned to Historian</param>
        /// <param name="Properties">Collection of Key/Value pairs for the Historian Connection</param>
        /// <param name="Deadband">Deadband Settings</param>
        public HistorianSettings(string HistorianType = null, bool? IsEnabled = default(bool?), string Label = null, ObservableCollection<string> Points = null, ObservableCollection<SettingsProperty> Properties = null, HistorianDeadband Deadband = null)
        {
            this.HistorianType = HistorianType;
            this.IsEnabled = IsEnabled;
            this.Label = Label;
            // The caller's collection is stored by reference, not copied, so later edits by the
            // caller show up here.
            this.Points = Points;
            this.Properties = Properties;
            this.Deadband = Deadband;
        }

        /// <summary>
        /// Type of Historian
        /// </summary>
        /// <value>
        /// Type of Historian
        /// </value>
        [DataMember(Name="HistorianType", EmitDefaultValue=false)]
        public string HistorianType
        {
            get { return _historianType; }
            set
            {
                // Ordinal comparison: a change that differs only in case still counts and raises
                // PropertyChanged.
                if (String.Equals(_historianType, value, StringComparison.Ordinal)) return;
                _historianType = value;
                OnPropertyChanged("HistorianType");
            }
        }

        /// <summary>
        /// Gets or sets whether this Historian is enabled.
        /// </summary>
        /// <value>
        /// Gets or sets whether this Historian is enabled.
        /// </value>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (Nullable.Equals(_isEnabled, value)) return;
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Label (only valid for OsiSoft). Defaults to blank. Appended to TAGNAME.
        /// </summary>
        /// <value>
        /// Label (only valid for OsiSoft). Defaults to blank. Appended to TAGNAME.
        /// </value>
        [DataMember(Name="Label", EmitDefaultValue=false)]
        public string Label
        {
            get { return _label; }
            set
            {
                if (String.Equals(_label, value, StringComparison.Ordinal)) return;
                _label = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// List of Points assigned to Historian
        /// </summary>
        /// <value>
        /// List of Points assigned to Historian
        /// </value>
        [DataMember(Name="Points", EmitDefaultValue=false)]
        public ObservableCollection<string> Points
        {
            get { return _points; }
            set
            {
                // ObservableCollection does not override Equals, so this compares references.
                // Assigning a different collection with the same contents still raises
                // PropertyChanged, and changes inside the current collection never pass through
                // this setter.
                if (Object.Equals(_points, value)) return;
                _points = value;
                OnPropertyChanged("Points");
            }
        }

        /// <summary>
        /// Collection of Key/Value pairs for the Historian Connection
        /// </summary>
        /// <value>
        /// Collection of Key/Value pairs for the Historian Connection
        /// </value>
        [DataMember(Name="Properties", EmitDefaultValue=false)]
        public ObservableCollection<SettingsProperty> Properties
        {
            get { return _properties; }
            set
            {
                if (Object.Equals(_properties, value)) return;
                _properties = value;
                OnPropertyChanged("Properties");
            }
        }

        /// <summary>
        /// Gets or sets Deadband Settings
        /// </summary>
        /// <value>Gets or sets Deadband Settings</value>
        [DataMember(Name="Deadband", EmitDefaultValue=false)]
        public HistorianDeadband Deadband
        {
            get { return _deadband; }
            set
            {
                // Object.Equals calls HistorianDeadband's own Equals when both values are
                // non-null, so whether a new value raises PropertyChanged depends on that type's
                // equality.
                if (Object.Equals(_deadband, value)) return;
                _deadband = value;
                OnPropertyChanged("Deadband");
            }
        }
        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class HistorianSettings {\n");
            sb.Append("  HistorianType: ").Append(HistorianType).Append("\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            // ObservableCollection does not override ToString, so this prints the collection's
            // type name, not its items.
            sb.Append("  Points: ").Append(Points).Append("\n");
            sb.Append("  Properties: ").Append(Properties).Append("\n");
            sb.Append("  Deadband: ").Append(Deadband).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            return this.Equals(obj as HistorianSettings);
        }

        /// <summary>
        /// Returns true if HistorianSettings instances are equal
        /// </summary>
        /// <param name="other">Instance of HistorianSettings to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(HistorianSettings other) {
            if (other == null)
                return false;

            // Reference equality, so a Copy never equals its source even when every value matches.
            return base.Equals(other) ;
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // Identity hash, consistent with the reference Equals; it does not depend on the
            // mutable properties.
            return base.GetHashCode();
        }



        private T CopyProperty<T>(T other)
        {
            if (other == null) {
                return other;
            }

            var type = other.GetType();
            var nonNullableType = Nullable.GetUnderlyingType(type);
            if (nonNullableType != null)
            {
                type = nonNullableType;
            }

            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }

            // Used here only for Deadband. The collections are copied element by element in
            // CopyFrom instead.
            return (T) ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(HistorianSettings other) {
            HistorianType = CopyProperty(other.HistorianType);
            IsEnabled = CopyProperty(other.IsEnabled);
            Label = CopyProperty(other.Label);
            (Points = Points ?? new ObservableCollection<string>()).Clear();
            // The statement above reuses the existing Points collection and clears it. Because the
            // instance stays the same, Object.Equals in the setter finds no change and no
            // PropertyChanged("Points") is raised. Only when Points was null is a new collection
            // assigned, which raises the event. Listeners on the collection itself see one Reset
            // for the Clear and one Add for each item.
            if (other.Points != null) {
            foreach (var item in other.Points) {
                // Strings are immutable, so sharing each item is a full copy; the two collections
                // stay separate.
                Points.Add(item);
            }
            }
            (Properties = Properties ?? new ObservableCollection<SettingsProperty>()).Clear();
            // A null source list leaves this instance with an empty collection rather than null. A
            // null source and an empty source therefore produce the same result, but null before
            // the copy is not preserved.
            if (other.Properties != null) {
            foreach (var item in other.Properties) {
                // Each element is copied through SettingsProperty.Copy, so edits to the copy do
                // not reach the source's elements. A null element throws NullReferenceException.
                Properties.Add(item.Copy());
            }
            }
            // CopyProperty hands Deadband to its own Copy method through dynamic dispatch, and
            // null stays null.
            Deadband = CopyProperty(other.Deadband);
        }

        public virtual HistorianSettings Copy() {
            // A fresh target starts with null collections, so CopyFrom always creates new ones
            // rather than touching any list shared with the source.
            var retval = new HistorianSettings();
            retval.CopyFrom(this);
            return retval;
        }

        /// <summary>
        /// Event triggered when any property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Executed whenever any public property is modified
        /// </summary>
        /// <param name="propertyName">Name of the property that was changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No checks are made; a null HistorianType, Points or Deadband passes validation.
            yield break;
        }
    }
}
