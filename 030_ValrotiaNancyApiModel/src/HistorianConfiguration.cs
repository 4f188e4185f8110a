/*
 * Holds the historian settings: an enable flag, a use-default flag, the name of a default history
 * group and an observable list of HistoryGroup items. It uses the same change-notifying setters,
 * JSON output and reference equality as GrafanaServer. Copy creates an empty instance and fills it
 * through CopyFrom, which copies the scalar values directly and rebuilds the group list from the
 * result of each item's Copy.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Describes the historian settings and its history groups.
    /// </summary>
    [DataContract]
    public class HistorianConfiguration : IEquatable<HistorianConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        #region Constructors
        
        /// <summary>
        /// Initializes a new instance of the <see cref="HistorianConfiguration" /> class.
        /// </summary>
        public HistorianConfiguration()  
        { 
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HistorianConfiguration" /> class.
        /// </summary>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="UseDefault">UseDefault.</param>
        /// <param name="HistoryGroupDefault">HistoryGroupDefault.</param>
        /// <param name="HistoryGroups">HistoryGroups.</param>
        public HistorianConfiguration(Boolean? IsEnabled = null, Boolean? UseDefault = null, string HistoryGroupDefault = null, ObservableCollection<HistoryGroup> HistoryGroups = null)
        {
            // The collection is stored by reference, so the caller and this instance share it;
            // changes to its membership show up on both sides.
            this.IsEnabled = IsEnabled;
            this.UseDefault = UseDefault;
            this.HistoryGroupDefault = HistoryGroupDefault;
            this.HistoryGroups = HistoryGroups;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public Boolean? IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (!Nullable.Equals(_IsEnabled, value))
                {                    
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        private Boolean? _IsEnabled;

        /// <summary>
        /// Gets or Sets UseDefault
        /// </summary>
        [DataMember(Name="UseDefault", EmitDefaultValue=false)]
        public Boolean? UseDefault
        {
            get { return _UseDefault; }
            set
            {
                if (!Nullable.Equals(_UseDefault, value))
                {                    
                    _UseDefault = value;
                    OnPropertyChanged("UseDefault");
                }
            }
        }
        private Boolean? _UseDefault;

        /// <summary>
        /// Gets or Sets HistoryGroupDefault
        /// </summary>
        [DataMember(Name="HistoryGroupDefault", EmitDefaultValue=false)]
        public string HistoryGroupDefault
        {
            get { return _HistoryGroupDefault; }
            set
            {
                if (!string.Equals(_HistoryGroupDefault, value, StringComparison.Ordinal))
                {                    
                    _HistoryGroupDefault = value;
                    OnPropertyChanged("HistoryGroupDefault");
                }
            }
        }
        private string _HistoryGroupDefault;

        /// <summary>
        /// Gets or Sets HistoryGroups
        /// </summary>
        [DataMember(Name="HistoryGroups", EmitDefaultValue=false)]
        public ObservableCollection<HistoryGroup> HistoryGroups
        {
            get { return _HistoryGroups; }
            set
            {
                // Object.Equals on two collections compares references. Assigning a different
                // collection with the same items still raises PropertyChanged, while adding to or
                // removing from the current one raises nothing here; listeners must watch the
                // collection's own CollectionChanged.
                if (!Object.Equals(_HistoryGroups, value))
                {                    
                    _HistoryGroups = value;
                    OnPropertyChanged("HistoryGroups");
                }
            }
        }
        private ObservableCollection<HistoryGroup> _HistoryGroups;
        #endregion

        #region Methods

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class HistorianConfiguration {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  UseDefault: ").Append(UseDefault).Append("\n");
            sb.Append("  HistoryGroupDefault: ").Append(HistoryGroupDefault).Append("\n");
            // ObservableCollection does not override ToString, so this prints its type name rather
            // than the groups; a null list prints nothing.
            sb.Append("  HistoryGroups: ").Append(HistoryGroups).Append("\n");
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
            return this.Equals(obj as HistorianConfiguration);
        }

        /// <summary>
        /// Returns true if HistorianConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of HistorianConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(HistorianConfiguration other)
        {
            if (other == null)
                return false;

            // Reference equality through object, matched by GetHashCode below.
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
        /// Same rules as in GrafanaServer; here it only receives the two nullable flags and a
        /// string, so each value comes back unchanged.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            Type propType = other.GetType();
            if (Nullable.GetUnderlyingType(propType) != null)
                propType = Nullable.GetUnderlyingType(propType);
            if (propType.IsPrimitive || propType.IsEnum || propType == typeof(String))
            {
                return other;
            }

            dynamic otherDyn = other;
            return (T)otherDyn.Copy();
        }

        public virtual void CopyFrom(HistorianConfiguration other)
        {
            this.IsEnabled = CopyProperty(other.IsEnabled);
            this.UseDefault = CopyProperty(other.UseDefault);
            this.HistoryGroupDefault = CopyProperty(other.HistoryGroupDefault);
            // The existing collection is reused rather than replaced, so anything bound to its
            // CollectionChanged keeps working: Clear raises one Reset, then each Add raises an Add
            // event. Only when this instance has no list yet is a new one created and assigned
            // through the setter, which also raises PropertyChanged for HistoryGroups.
            var histSel1 = this.HistoryGroups;
            if (histSel1 == null) this.HistoryGroups = histSel1 = new ObservableCollection<HistoryGroup>();
            histSel1.Clear();
            // A null source list leaves this instance with an empty list, not null: copying an
            // instance whose HistoryGroups is null gives a list with Count 0.
            if (other.HistoryGroups != null)
            {
                foreach (var e1 in other.HistoryGroups)
                {
                    // Stores the result of each group's Copy rather than the source's item; a null
                    // entry in the source list throws NullReferenceException here.
                    histSel1.Add(e1.Copy());
                }
            }
        }

        /// <summary>
        /// The new instance has no list, so CopyFrom always creates one, and the copy's
        /// HistoryGroups is never null even when the source's is.
        /// </summary>
        public virtual HistorianConfiguration Copy()
        {
            var copy = new HistorianConfiguration();
            copy.CopyFrom(this);
            return copy;
        }
        #endregion

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Yields nothing, so validation through IValidatableObject finds no errors.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
