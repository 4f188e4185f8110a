using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// Scene-level bridging settings: the on/off switch plus the links and transforms. It
    /// serialises like BridgeTransform, with null members left out of the JSON.
    /// </summary>
    [DataContract]
    public class BridgingConfiguration : IEquatable<BridgingConfiguration>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BridgingConfiguration" /> class.
        /// </summary>
        public BridgingConfiguration() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BridgingConfiguration" /> class.
        /// </summary>
        /// <param name="Enabled">Gets or Sets Enabled.</param>
        /// <param name="Bridges">Gets or Sets Bridges.</param>
        /// <param name="Transforms">Gets or Sets Transforms.</param>
        public BridgingConfiguration(bool? Enabled = null, ObservableCollection<Bridge> Bridges = null, ObservableCollection<BridgeTransform> Transforms = null)
        {
            this.Enabled = Enabled;
            this.Bridges = Bridges;
            this.Transforms = Transforms;
        }
        
        private bool? _Enabled;
        /// <summary>
        /// Has bridging been enabled on objects in this scene?
        /// </summary>
        /// <value>Has bridging been enabled on objects in this scene?</value>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled
        {
            get { return _Enabled; }
            set
            {
                if (System.Nullable.Equals(_Enabled, value)) return;

                _Enabled = value;

                OnPropertyChanged("Enabled");
            }
        }
        private ObservableCollection<Bridge> _Bridges;
        /// <summary>
        /// Gets or Sets Bridges
        /// </summary>
        [DataMember(Name="Bridges", EmitDefaultValue=false)]
        public ObservableCollection<Bridge> Bridges
        {
            get { return _Bridges; }
            set
            {
                // Collections compare by reference. Assigning a different collection with the same
                // items still raises PropertyChanged. Adding or removing items in place raises
                // none here, only the collection's own CollectionChanged.
                if (object.Equals(_Bridges, value)) return;

                _Bridges = value;

                OnPropertyChanged("Bridges");
            }
        }
        private ObservableCollection<BridgeTransform> _Transforms;
        /// <summary>
        /// Gets or Sets Transforms
        /// </summary>
        [DataMember(Name="Transforms", EmitDefaultValue=false)]
        public ObservableCollection<BridgeTransform> Transforms
        {
            get { return _Transforms; }
            set
            {
                if (object.Equals(_Transforms, value)) return;

                _Transforms = value;

                OnPropertyChanged("Transforms");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BridgingConfiguration {\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            // ObservableCollection does not override ToString, so this prints the collection's
            // type name rather than its items.
            sb.Append("  Bridges: ").Append(Bridges).Append("\n");
            sb.Append("  Transforms: ").Append(Transforms).Append("\n");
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
            return this.Equals(obj as BridgingConfiguration);
        }

        /// <summary>
        /// Returns true if BridgingConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of BridgingConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(BridgingConfiguration other)
        {
            if (other == null)
                return false;

            // Reference equality, as in BridgeTransform: a Copy() never equals its source.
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
        /// Default implementation of copy
        /// </summary>
        /// <returns></returns>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            var otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null)
            {
                otherType = Nullable.GetUnderlyingType(otherType);
            }

            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
                return other;

            dynamic o = other;

            return o.Copy();
        }

        /// <summary>
        /// Make a deep copy of this type by merging values in a given instance
        /// Requires each complex property to have a Copy() method
        /// </summary>
        /// <param name="other"></param>
        public virtual void CopyFrom(BridgingConfiguration other)
        {
            // for each property that is a List, instantiate it and copy it
             Enabled = CopyProperty(other.Enabled);
             // The existing collection is reused rather than replaced. Anyone holding or observing
             // it sees a reset followed by one add per item, not a new instance. other must not be
             // this instance, because the clear below would empty the list before it is read.
             if (Bridges == null) {
                 Bridges = new ObservableCollection<Bridge>();
             }
             Bridges.Clear();
            // A null source list leaves an empty list here, not null. After copying, Bridges and
            // Transforms are never null and serialise as empty arrays instead of being omitted.
            if (other.Bridges != null)
            {
                foreach (var item in other.Bridges)
                {
                    // Each item is copied through its own Copy(), so the two configurations share
                    // no elements. A null item in the source throws here.
                    Bridges.Add(item.Copy());
                }
            }
             if (Transforms == null) {
                 Transforms = new ObservableCollection<BridgeTransform>();
             }
             Transforms.Clear();
            if (other.Transforms != null)
            {
                foreach (var item in other.Transforms)
                {
                    // Same per-item copy as for Bridges; a null transform in the source throws
                    // here.
                    Transforms.Add(item.Copy());
                }
            }
        }

        /// <summary>
        /// Make a deep copy of this instance
        /// </summary>
        /// <returns></returns>
        public virtual BridgingConfiguration Copy()
        {
            var copy = new BridgingConfiguration();
            copy.CopyFrom(this);
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            var tempEvent = PropertyChanged;
            if (tempEvent != null)
            {
                tempEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
