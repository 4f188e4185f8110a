/*
 * A data-contract model pairing a nullable Is64Bit flag with an ObservableCollection of strings
 * named Dsns, built on the same pattern of change-notifying setters, text and JSON output,
 * identity-based equality and an always-valid Validate. CopyFrom copies the flag through
 * CopyProperty and refills the existing string collection in place, and Copy applies CopyFrom to a
 * new instance.
 */
namespace Valrotia.NancyApi.Model
{
    using System;
    using System.Linq;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using Newtonsoft.Json;

    [DataContract]
    public class DsnList : IEquatable<DsnList>, IValidatableObject, INotifyPropertyChanged
    {
        public DsnList() { }
        /// <summary>
        /// The collection passed in is stored as is, so it stays shared with the caller.
        /// </summary>
        public DsnList(bool? Is64Bit = default(bool?), ObservableCollection<string> Dsns = default(ObservableCollection<string>))
        {
            this.Is64Bit = Is64Bit;
            this.Dsns = Dsns;
        }

        bool? _Is64Bit;
        /// <summary>
        /// Only null is left out of output, because null is the default of bool?; false is still
        /// written.
        /// </summary>
        [DataMember(Name = "Is64Bit", EmitDefaultValue = false)]
        public bool? Is64Bit
        {
            get
            {
                return _Is64Bit;
            }
            set
            {
                // null, true and false are three separate states, so changing null to false raises
                // PropertyChanged even though both read as not true.
                if (Nullable.Equals(_Is64Bit, value))
                    return;
                _Is64Bit = value;
                OnPropertyChanged("Is64Bit");
            }
        }

        ObservableCollection<string> _Dsns;
        [DataMember(Name = "Dsns", EmitDefaultValue = false)]
        public ObservableCollection<string> Dsns
        {
            get
            {
                return _Dsns;
            }
            set
            {
                // Compares by reference: a new collection with the same strings still counts as a
                // change, and edits inside the collection raise no PropertyChanged here.
                if (object.Equals(_Dsns, value))
                    return;
                _Dsns = value;
                OnPropertyChanged("Dsns");
            }
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class DsnList {\n");
            sb.Append("  Is64Bit: ").Append(Is64Bit).Append("\n");
            // Prints the collection's type name rather than its strings.
            sb.Append("  Dsns: ").Append(Dsns).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DsnList);
        }

        public virtual bool Equals(DsnList other)
        {
            if (other == null)
                return false;
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        T CopyProperty<T>(T other)
        {
            if (other == null) return other;

            var otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null)
                otherType = Nullable.GetUnderlyingType(otherType);

            if (otherType.IsPrimitive ||
                otherType.IsEnum ||
                otherType == typeof(string))
                return other;

            else
                return (T)((dynamic)other).Copy();
        }

        public virtual void CopyFrom(DsnList other)
        {
            // CopyProperty returns the bool? unchanged because bool is primitive, and the setter
            // raises the event only if the flag differs.
            this.Is64Bit = CopyProperty<bool?>(other.Is64Bit);
            var list = this.Dsns;
            // An existing collection is reused and cleared, so anyone holding it sees the refill
            // as collection events instead of a replacement.
            if (list == null)
                this.Dsns = list = new ObservableCollection<string>();
            list.Clear();
            // Strings are immutable, so adding the same references is enough, and a null entry is
            // copied as null. If other.Dsns is null, this list ends up empty rather than null.
            if (other.Dsns != null)
                foreach (var item in other.Dsns)
                    list.Add(item);
        }

        /// <summary>
        /// The copy owns its own collection, so adding to or removing from it leaves the source's
        /// Dsns unchanged.
        /// </summary>
        public virtual DsnList Copy()
        {
            var other = new DsnList();
            other.CopyFrom(this);
            return other;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Yields no results, so the flag and the strings are never checked by DataAnnotations
        /// validation.
        /// </summary>
        IEnumerable<ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
