/*
 * Base for connector configurations: an enable flag plus an observable list of connection configs,
 * each raising PropertyChanged when its value changes. Copying one configuration into another goes
 * through CopyFrom, which sets IsEnabled and then calls UpdateConnections to merge the connection
 * lists by Id. The merge removes, adds and reads connections through the virtual RemoveConnection,
 * AddConnection and GetConnections members, so subclasses that override them control how the list
 * changes. Equality compares the flag and the connections in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Valrotia
{
    /// <summary>
    /// This class adds automated INotifyPropertyChanged functionality, and implements configuration related functions.
    /// </summary>
    /// <typeparam name="ConnectionConfigType"></typeparam>
    /// <typeparam name="PointType"></typeparam>
    public abstract class ConnectorConfigImpl<ConnectionConfigType, PointType>
         : INotifyPropertyChanged, IConnectorConfig<ConnectionConfigType, PointType>, IEquatable<ConnectorConfigImpl<ConnectionConfigType, PointType>>
        where ConnectionConfigType : new()
        where PointType : DataPoint, new()
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Matches connection configs by Id alone, so two configs with the same Id count as the
        /// same connection whatever their other settings.
        /// </summary>
        class ConnectionConfigurationComparer : IEqualityComparer<IConnectionConfig<ConnectionConfigType, PointType>>
        {
            public bool Equals(IConnectionConfig<ConnectionConfigType, PointType> x, IConnectionConfig<ConnectionConfigType, PointType> y)
            {
                return x.Id.Equals(y.Id);
            }

            public int GetHashCode(IConnectionConfig<ConnectionConfigType, PointType> obj)
            {
                return obj.Id.GetHashCode();
            }
        }

        /// <summary>
        /// Set to true if the connector should be enabled.
        /// </summary>

        bool isenabledValue = true;
        [XmlAttribute]
        public bool IsEnabled
        {
            get
            {
                return isenabledValue;
            }
            set
            {
                // The event is raised only when the value actually changes.
                if (isenabledValue == value)
                    return;

                isenabledValue = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// List of active connections.
        /// </summary>
        ObservableCollection<ConnectionConfigType> connectionsValue = new ObservableCollection<ConnectionConfigType>();
        [XmlArray(ElementName = "ClientConnection")]
        public ObservableCollection<ConnectionConfigType> Connections
        {
            get
            {
                return connectionsValue;
            }
            set
            {
                // Object.Equals on two collections compares references here. Assigning any
                // different collection instance therefore raises the event, even if it holds the
                // same items.
                if (Object.Equals(connectionsValue, value))
                    return;

                connectionsValue = value;
                OnPropertyChanged("Connections");
            }
        }

        /// <summary>
        /// Replacing the collection from the field initializer raises PropertyChanged before anyone
        /// can subscribe. IsEnabled is already true, so that assignment raises nothing.
        /// </summary>
        protected ConnectorConfigImpl()
        {
            //Initialize the connections
            Connections = new ObservableCollection<ConnectionConfigType>();
            IsEnabled = true;
        }

        /// <summary>
        /// Update connections based on a new connector config
        /// </summary>
        /// <param name="newConfig"></param>
        public void UpdateConnections(IConnectorConfig<ConnectionConfigType, PointType> newConfig)
        {
            // Example: this holds Ids A and B and the new config holds B and C. A is removed, a
            // copy of C is added, and B here takes the new config's values. Both lists are
            // snapshots from GetConnections, so changing Connections does not disturb the lazy
            // Except and Intersect results.
            var set1 = newConfig as IConnectorConfig<ConnectionConfigType, PointType>; 
            var set2 = (this);
            var set1Conn = set1.GetConnections();
            var set2Conn = set2.GetConnections();

            var comparer = new ConnectionConfigurationComparer();
            // Except also drops repeats by Id, so an Id that appears twice in the new config is
            // added once.
            var removealSet = set2Conn.Except(set1Conn, comparer);
            var addSet = set1Conn.Except(set2Conn, comparer);
            var overSet = set1Conn.Intersect(set2Conn, comparer);

            //Remove old connections
            foreach (var itm in removealSet)
            {
                set2.RemoveConnection(itm);
            }

            //Add new connections
            foreach (var itm in addSet)
            {
                // New connections are cloned: a fresh instance of the incoming item's runtime type
                // is filled by CopyFrom, so this config does not share objects with newConfig.
                // That type needs a public parameterless constructor.
                var newType = Activator.CreateInstance(itm.GetType()) as IConnectionConfig<ConnectionConfigType, PointType>;
                newType.CopyFrom(itm);
                set2.AddConnection(newType);
            }

            //Replace existing ones
            foreach (var item in overSet)
            {
                // Intersect yields the incoming items, so the matching existing one is looked up
                // by Id and updated in place, keeping the same object in Connections.
                var currItem = set2Conn.FirstOrDefault(x => x.Id.Equals(item.Id));
                currItem.CopyFrom(item);
            }
        }

        /// <summary>
        /// Add a new connection configuration.
        /// </summary>
        /// <param name="conn"></param>
        public virtual void AddConnection(IConnectionConfig<ConnectionConfigType, PointType> conn)
        {
            // The cast throws InvalidCastException when conn is not a ConnectionConfigType.
            Connections.Add((ConnectionConfigType)conn);
        }

        /// <summary>
        /// Remove all connections.
        /// </summary>
        public virtual void ClearConnections()
        {
            Connections.Clear();
        }

        /// <summary>
        /// Copy the properties from another connector config.
        /// </summary>
        /// <param name="other"></param>
        public virtual void CopyFrom(IConnectorConfig<ConnectionConfigType, PointType> other)
        {
            IsEnabled = other.IsEnabled;

            UpdateConnections(other);
        }


        public virtual IList<IConnectionConfig<ConnectionConfigType, PointType>> GetConnections()
        {
            // Returns a new list on each call; changing it does not change Connections.
            return Connections.Cast<IConnectionConfig<ConnectionConfigType, PointType>>().ToList();
        }

        /// <summary>
        /// Remove a connection configuration.
        /// </summary>
        /// <param name="conn"></param>
        public virtual void RemoveConnection(IConnectionConfig<ConnectionConfigType, PointType> conn)
        {
            // Removal uses the collection's default equality, not the Id comparer;
            // UpdateConnections passes instances taken from this collection.
            Connections.Remove((ConnectionConfigType)conn);
        }

        public bool Equals(ConnectorConfigImpl<ConnectionConfigType, PointType> other)
        {
            // Order matters: SequenceEqual compares element by element using the elements' default
            // equality.
            return IsEnabled == other.IsEnabled
                   && Connections.SequenceEqual(other.Connections);
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local, so an unsubscribe between the null check and the
            // call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
