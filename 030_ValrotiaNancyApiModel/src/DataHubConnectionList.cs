/*
 * A data-contract wrapper around an ObservableCollection of DataHubClient records, following the
 * same pattern of change notification, text and JSON output, identity-based equality and empty
 * validation as DataHubClient. Copy creates an empty list and CopyFrom fills it with a Copy of
 * each client, so the result shares no client objects with the source.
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
    public class DataHubConnectionList : IEquatable<DataHubConnectionList>, IValidatableObject, INotifyPropertyChanged
    {
        public DataHubConnectionList() { }
        /// <summary>
        /// Stores the given collection itself rather than a copy, so later changes made through
        /// that collection appear here.
        /// </summary>
        public DataHubConnectionList(ObservableCollection<DataHubClient> DataHubConnections = default(ObservableCollection<DataHubClient>))
        {
            this.DataHubConnections = DataHubConnections;
        }

        ObservableCollection<DataHubClient> _DataHubConnections;
        [DataMember(Name = "DataHubConnections", EmitDefaultValue = false)]
        public ObservableCollection<DataHubClient> DataHubConnections
        {
            get
            {
                return _DataHubConnections;
            }
            set
            {
                // object.Equals compares the collections by reference, so assigning a different
                // collection with the same items still raises PropertyChanged, and assigning the
                // same instance again does not. Adding or removing items never raises it here;
                // those show only as the collection's own CollectionChanged events.
                if (object.Equals(_DataHubConnections, value))
                    return;
                _DataHubConnections = value;
                OnPropertyChanged("DataHubConnections");
            }
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("class DataHubConnectionList {\n");
            // Append(object) calls the collection's ToString, which prints its type name rather
            // than the clients.
            sb.Append("  DataHubConnections: ").Append(DataHubConnections).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DataHubConnectionList);
        }

        public virtual bool Equals(DataHubConnectionList other)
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

        /// <summary>
        /// Reuses the current collection when one exists, clearing it and adding copies, so holders
        /// of that collection see the changes as collection events. PropertyChanged fires only when
        /// a new collection has to be created. A null list in other leaves this one empty, and a
        /// null item in other throws at item.Copy().
        /// </summary>
        public virtual void CopyFrom(DataHubConnectionList other)
        {
            var list = this.DataHubConnections;
            if (list == null)
                this.DataHubConnections = list = new ObservableCollection<DataHubClient>();
            list.Clear();
            if (other.DataHubConnections != null)
                foreach (var item in other.DataHubConnections)
                    list.Add(item.Copy());
        }

        /// <summary>
        /// The new list gets a fresh copy of every client, so editing a copied client leaves the
        /// source untouched.
        /// </summary>
        public virtual DataHubConnectionList Copy()
        {
            var other = new DataHubConnectionList();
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
        /// Yields no results, and the clients in the collection are not validated through this
        /// method.
        /// </summary>
        IEnumerable<ValidationResult> System.ComponentModel.DataAnnotations.IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
