// Stand-in for the OPC classic .NET API (OpcNetApi: namespaces Opc, Opc.Da, Opc.Ae). OPC classic
// servers are COM servers; this machine has no COM, so a server is made through its factory but
// never connects: Connect throws ConnectFailedException and every other call NotConnectedException.
using System;
using System.Collections;

namespace Opc
{
    /// <summary>
    /// A server address such as opcda://host/ProgId/{clsid}.
    /// </summary>
    public class URL
    {
        public URL(string url)
        {
            Uri uri = new Uri(url);
            Scheme = uri.Scheme;
            HostName = uri.Host;
            Path = uri.AbsolutePath.Trim('/');
        }

        public string Scheme { get; private set; }

        public string HostName { get; private set; }

        public string Path { get; private set; }

        public override string ToString()
        {
            return Scheme + "://" + HostName + "/" + Path;
        }
    }

    /// <summary>
    /// Makes the connection to a server at an address.
    /// </summary>
    public interface IFactory
    {
        IDisposable CreateInstance(URL url);
    }

    public class ConnectFailedException : Exception
    {
        public ConnectFailedException(string message) : base(message)
        {
        }
    }

    public class NotConnectedException : Exception
    {
        public NotConnectedException() : base("The server is not connected.")
        {
        }
    }

    public class Server
    {
        readonly IFactory factory;
        IDisposable connection;

        public Server(IFactory factory, URL url)
        {
            this.factory = factory;
            Url = url;
        }

        public URL Url { get; private set; }

        public bool IsConnected
        {
            get { return connection != null; }
        }

        public void Connect()
        {
            connection = factory.CreateInstance(Url);
        }

        public void Disconnect()
        {
            connection?.Dispose();
            connection = null;
        }

        protected void CheckConnected()
        {
            if (!IsConnected) {
                throw new NotConnectedException();
            }
        }
    }

    public class ItemIdentifier
    {
        public ItemIdentifier(string itemName)
        {
            ItemName = itemName;
        }

        public string ItemName { get; set; }

        public string ItemPath { get; set; }
    }

    /// <summary>
    /// The OPC specifications by the COM category id of their servers.
    /// </summary>
    public class Specification
    {
        public static readonly Specification COM_DA_20 = new Specification("63D5F432-CFE4-11d1-B2C8-0060083BA1FB", "Data Access 2.0");
        public static readonly Specification COM_DA_30 = new Specification("CC603642-66D7-48f1-B69A-B625E73652D7", "Data Access 3.0");

        public Specification(string id, string description)
        {
            ID = id;
            Description = description;
        }

        public string ID { get; private set; }

        public string Description { get; private set; }
    }
}

namespace Opc.Da
{
    public enum browseFilter
    {
        all,
        branch,
        item
    }

    public class BrowseFilters
    {
        public browseFilter BrowseFilter { get; set; }

        public bool ReturnAllProperties { get; set; }
    }

    /// <summary>
    /// Where a paged browse goes on.
    /// </summary>
    public class BrowsePosition
    {
    }

    public struct PropertyID
    {
        public PropertyID(int code)
        {
            Code = code;
        }

        public int Code { get; private set; }
    }

    public class ItemProperty
    {
        public PropertyID ID { get; set; }

        public string Description { get; set; }

        public string ItemName { get; set; }

        public string ItemPath { get; set; }
    }

    /// <summary>
    /// The properties of one item.
    /// </summary>
    public class ItemPropertyCollection : ArrayList
    {
    }

    public class BrowseElement
    {
        public string Name { get; set; }

        public string ItemName { get; set; }

        public string ItemPath { get; set; }

        public bool IsItem { get; set; }

        public bool HasChildren { get; set; }

        public ItemProperty[] Properties { get; set; }
    }

    public class Server : Opc.Server
    {
        public Server(IFactory factory, URL url) : base(factory, url)
        {
        }

        public BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position)
        {
            CheckConnected();
            position = null;
            return null;
        }

        public BrowseElement[] BrowseNext(ref BrowsePosition position)
        {
            CheckConnected();
            return null;
        }

        public ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIDs, PropertyID[] propertyIDs, bool returnValues)
        {
            CheckConnected();
            return null;
        }
    }
}

namespace Opc.Ae
{
    public enum BrowseType
    {
        Area,
        Source
    }

    /// <summary>
    /// The OPC A&amp;E event types as their bits.
    /// </summary>
    public enum EventType
    {
        Simple = 1,
        Tracking = 2,
        Condition = 4
    }

    public class BrowseElement
    {
        public string Name { get; set; }

        public string QualifiedName { get; set; }

        public BrowseType NodeType { get; set; }
    }

    public class Category
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }

    public class Server : Opc.Server
    {
        public Server(IFactory factory, URL url) : base(factory, url)
        {
        }

        public BrowseElement[] Browse(string areaID, BrowseType browseType, string browseFilter)
        {
            CheckConnected();
            return null;
        }

        public Category[] QueryEventCategories(int eventType)
        {
            CheckConnected();
            return null;
        }
    }
}
