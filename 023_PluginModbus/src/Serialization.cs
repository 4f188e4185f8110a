/*
 * Holds the XML-serializable configuration for Modbus client and server connections, along with
 * runtime state kept on each client. A ModbusSettings root contains client settings and server
 * settings, and each level has a copy constructor, Copy methods that build a new tree, and Equals
 * methods. After loading or copying, FixParentReferences walks down to every connection so that
 * each point map refers to the spec that holds it. A UniqueNames list keeps client names distinct:
 * InitializeUniqueNames rebuilds it, and GenerateUniqueName and VerifyUniqueName check against it.
 * ComputeRangePoints turns range maps into the flat AllPoints list of single point maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace Plugin_Modbus
{
    /// <summary>
    /// Root of the saved settings. XmlSerializer writes the two public fields as child elements and
    /// skips UniqueNames.
    /// </summary>
    [XmlRoot]
    public class ModbusSettings : IEquatable<ModbusSettings>
    {
        
        [XmlElement]
        public ModbusClientSettings ClientSettings;
        [XmlElement]
        public ModbusServerSettings ServerSettings;
        
        /// <summary>
        /// Client names already claimed. This list is not saved, so after deserialization it is
        /// empty until InitializeUniqueNames fills it.
        /// </summary>
        [XmlIgnore]
        private List<string> UniqueNames;

        public ModbusSettings()
        {
            ClientSettings = new ModbusClientSettings();
            ServerSettings = new ModbusServerSettings();
            UniqueNames = new List<string>();
        }

        /// <summary>
        /// Copy assigns all three fields, so UniqueNames is set even though this constructor does
        /// not create it. orig must not be null.
        /// </summary>
        public ModbusSettings(ModbusSettings orig)
        {
            Copy(orig);
        }

        public void Copy(ModbusSettings orig)
        {
            ClientSettings = orig.ClientSettings.Copy();
            ServerSettings = orig.ServerSettings.Copy();
            // Builds a new list holding the same name strings, so names later added to one
            // settings object do not appear in the other.
            UniqueNames = orig.UniqueNames.Where(x => true).ToList();
        }

        public ModbusSettings Copy()
        {
            return new ModbusSettings(this);
        }

        /// <summary>
        /// Sets each point's Connection for every client and server. Call it after deserializing or
        /// copying, so points refer to the spec that now holds them.
        /// </summary>
        public void FixParentReferences()
        {
            ClientSettings.FixParentReferences();
            ServerSettings.FixParentReferences();
        }

        /// <summary>
        /// Tries MB000, MB001 and so on, returning the first name not yet taken. {0:D3} pads to at
        /// least three digits, so index 1000 gives MB1000. Returns null if all 100000 candidates
        /// are taken. The name is not added to UniqueNames here, so the caller must add it, or the
        /// same name will be handed out again.
        /// </summary>
        public string GenerateUniqueName()
        {
            string proposedName;
            string giveName = null;
            for(int ix=0; ix<100000; ix++)
            {
                proposedName = string.Format("MB{0:D3}", ix);
                if(VerifyUniqueName(proposedName))
                {
                    giveName = proposedName;
                    break;
                }
            }
            return giveName;
        }

        public bool VerifyUniqueName(string name)
        {
            // Rejects null or empty names as well as names already in the list.
            return (UniqueNames.Contains(name) == false && string.IsNullOrEmpty(name) == false);
        }

        /// <summary>
        /// Keeping the same name counts as valid even though it is in the list. Any other target
        /// name must be non-empty and unused.
        /// </summary>
        public bool VerifyUniqueNameChange(string fromName, string toName)
        {
            return string.IsNullOrEmpty(toName)==false && (fromName == toName || VerifyUniqueName(toName));
        }

        /// <summary>
        /// Rebuilds UniqueNames from the client list and renames clients whose names clash or are
        /// empty.
        /// </summary>
        public void InitializeUniqueNames()
        {
            // The first pass keeps the first client with each non-empty name. Later clients with
            // the same name get a generated name, checked only against names registered so far.
            // Null or empty names are skipped here.
            UniqueNames.Clear();
            foreach(ModbusClientSpec client in ClientSettings.Clients)
            {
                if(UniqueNames.Contains(client.Name))
                {
                    client.Name = GenerateUniqueName();
                }
                if (string.IsNullOrEmpty(client.Name) == false)
                {
                    UniqueNames.Add(client.Name);
                }
            }

            // Empty names are filled only after every explicit name is registered, so these
            // generated names cannot clash with any of them. Example: clients "A", "", "A" become
            // "A", then MB000 for the third in the first pass, then MB001 for the second here.
            foreach(ModbusClientSpec client in ClientSettings.Clients)
            {
                if(string.IsNullOrEmpty(client.Name))
                {
                    client.Name = GenerateUniqueName();
                    UniqueNames.Add(client.Name);
                }
            }
        }

        /// <summary>
        /// Returns null when no client has that Id.
        /// </summary>
        public ModbusClientSpec FindClientById(Guid id)
        {
            return ClientSettings.Clients.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Compares only client and server settings; UniqueNames plays no part.
        /// </summary>
        public bool Equals(ModbusSettings other)
        {
            return ClientSettings.Equals(other.ClientSettings)
                && ServerSettings.Equals(other.ServerSettings);
            
        }
    }

    [XmlRoot("ClientSettings")]
    public class ModbusClientSettings : IEquatable<ModbusClientSettings>
    {
        /// <summary>
        /// XmlElement on a list writes each client as a sibling Client element, with no wrapping
        /// list element.
        /// </summary>
        [XmlElement("Client")]
        public List<ModbusClientSpec> Clients;

        /// <summary>
        /// Written as an attribute. It is true by default, and also when the attribute is absent
        /// from the XML.
        /// </summary>
        [XmlAttribute]
        public bool IsEnabled = true;

        public ModbusClientSettings()
        {
            Clients = new List<ModbusClientSpec>();
        }

        public ModbusClientSettings(ModbusClientSettings orig)
        {
            Copy(orig);
        }

		public void Copy(ModbusClientSettings orig)
		{
			// Clients are copied with CopyEx, so each copy also carries the source's Status.
			Clients = orig.Clients.Select(x=>x.CopyEx()).ToList();
			IsEnabled = orig.IsEnabled;
		}

        public ModbusClientSettings Copy()
        {
            return new ModbusClientSettings(this);
        }

        public void FixParentReferences()
        {
            foreach (var client in Clients)
            {
                client.ReparentPoints();
            }
        }

        public bool Equals(ModbusClientSettings other)
        {
            // SequenceEqual uses ModbusClientSpec.Equals and depends on order, so the same clients
            // in another order compare unequal.
            return Clients.SequenceEqual(other.Clients) && IsEnabled == other.IsEnabled;
        }
    }

    [XmlRoot("ServerSettings")]
    public class ModbusServerSettings : IEquatable<ModbusServerSettings>
    {
        /// <summary>
        /// With no name given, each server is written as its own Servers element.
        /// </summary>
        [XmlElement]
        public List<ModbusServerSpec> Servers;

        [XmlAttribute]
        public bool IsEnabled = true;

        public ModbusServerSettings()
        {
            Servers = new List<ModbusServerSpec>();
        }

        public ModbusServerSettings(ModbusServerSettings orig)
        {
            Copy(orig);
        }

        public void Copy(ModbusServerSettings orig)
        {
            IsEnabled = orig.IsEnabled;
            // Builds a new list holding the same server objects, not copies of them.
            Servers = orig.Servers.Where(x => true).ToList();
        }

        public ModbusServerSettings Copy()
        {
            return new ModbusServerSettings(this);
        }

        public void FixParentReferences()
        {
            foreach (ModbusServerSpec server in Servers)
            {
                server.ReparentPoints();
            }
        }

        public bool Equals(ModbusServerSettings other)
        {
            return IsEnabled == other.IsEnabled;
        }
    }

    /// <summary>
    /// Base for client and server connections, holding the point maps and the data domain.
    /// </summary>
    public class ModbusConnectionSpec
    {
        /// <summary>
        /// Points is written inside a Points element. Each item is named Point or Range depending
        /// on whether it is a ModbusPointMap or a ModbusRangeMap.
        /// </summary>
        [XmlArrayItem("Point", typeof(ModbusPointMap))]
        [XmlArrayItem("Range", typeof(ModbusRangeMap))]
        public List<ModbusPointOrRangeMap> Points;

        [XmlAttribute]
        public string DataDomain = "default";

        public ModbusConnectionSpec()
        {

        }

        /// <summary>
        /// Points must be non-null here, and this constructor does not create the list.
        /// </summary>
        public void ReparentPoints()
        {
            foreach(var point in Points)
            {
                point.Connection = this;
            }
        }
    }

    public class ModbusServerSpec : ModbusConnectionSpec
    {
        public ModbusServerSpec() : base()
        {

        }
    }

    [XmlRoot("Client")]
    public class ModbusClientSpec : ModbusConnectionSpec, IEquatable<ModbusClientSpec>
    {
        [XmlAttribute]
        public string Host;

        /// <summary>
        /// Static fields are shared by every client. XmlSerializer writes only instance members in
        /// any case.
        /// </summary>
        [XmlIgnore]
        public static int MinimumPollMs = 1;
        [XmlIgnore]
        public static int MinimumRetryMs = 100;
        [XmlIgnore]
        public static int MinimumResponseTimeout = 10;

        /// <summary>
        /// 502 is the standard Modbus TCP port.
        /// </summary>
        [XmlAttribute]
        public int Port = 502;

        [XmlAttribute]
        public int UnitNumber = 1;

        [XmlAttribute]
        public string Name;

        /// <summary>
        /// With DefaultValue set, XmlSerializer leaves out the attribute when the value equals the
        /// default. An absent attribute leaves the field initializer in place, which matches that
        /// default.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [XmlAttribute]
        public bool OneBasedAddressing = false;

        [System.ComponentModel.DefaultValue(false)]
        [XmlAttribute]
        public bool OneBasedBitAddressing = false;

        [System.ComponentModel.DefaultValue(false)]
        [XmlAttribute]
        public bool BitOrderReversed = false;
        
        [System.ComponentModel.DefaultValue(true)]
        [XmlAttribute]
        public bool CanWriteMultipleCoils = true;

        [System.ComponentModel.DefaultValue(true)]
        [XmlAttribute]
        public bool CanWriteSingleCoil = true;

        [System.ComponentModel.DefaultValue(true)]
        [XmlAttribute]
        public bool CanWriteMultipleRegisters = true;

        [System.ComponentModel.DefaultValue(true)]
        [XmlAttribute]
        public bool CanWriteSingleRegister = true;

        [System.ComponentModel.DefaultValue(true)]
        [XmlAttribute]
        public bool CanMaskWriteRegister = true;

        [XmlAttribute]
        public int PollingRateMs = 1000;

        [XmlAttribute]
        public int ConnectionRetryMs = 5000;

        [XmlAttribute]
        public int ResponseTimeoutMs = 1000;

        [XmlAttribute]
        public bool IsEnabled = true;

        [XmlAttribute]
        public bool IsShared = true;

        [XmlAttribute]
        public int MaxMessageLength = 256;

        [XmlAttribute]
        [System.ComponentModel.DefaultValue(true)]
        public bool SerializeTransactions = true;

        [XmlIgnore]
        public bool IsRestarting;

        private ModbusClientThread _Thread;
        [XmlIgnore]
        public ModbusClientThread Thread
        {
            // The setter also points the data model at the thread, so Model must exist before
            // Thread is assigned.
            set
            {
                _Thread = value;
                Model.m_Thread = value;
            }
            get { return _Thread; }
        }

        [XmlIgnore]
        public string Status { get; set; }

        [XmlIgnore]
        public System.Threading.Timer PollTimer;

        [XmlIgnore]
        public bool IsPolling;

        [XmlIgnore]
        public Guid Id;

        [XmlIgnore]
        public HashSet<ModbusPoint> PendingOutput;
        [XmlIgnore]
        public List<ModbusPointMap> AllPoints;
        [XmlIgnore]
        public ModbusSharedSocket TcpSocket;
        [XmlIgnore]
        public Cet.IO.ICommClient Medium;
        [XmlIgnore]
        public Cet.IO.Protocols.ModbusClient Driver;

        [XmlIgnore]
        public int MessageProtocolBytes = 16;

        [XmlIgnore]
        public int MaxParallelMessages = 1;

        [XmlIgnore]
        public List<ModbusAsyncTransaction> OutstandingTransactions;

        /// <summary>
        /// Uses the thread's setting when a thread is attached; otherwise uses this spec's own
        /// SerializeTransactions.
        /// </summary>
        [XmlIgnore]
        public bool SocketSerializeTransactions
        {
            get
            {
                if (Thread == null)
                {
                    return SerializeTransactions;
                }
                else
                {
                    return Thread.SocketSerializeTransactions;
                }
            }
        }

        [XmlIgnore]
        public Valrotia.DataModel<ModbusPoint> Model;

        [XmlIgnore]
        public ModbusTransactionQueue TransactionQueue;

        /// <summary>
        /// Model is created before Thread is set, because the Thread setter writes into Model. Each
        /// call draws a new Guid for Id.
        /// </summary>
        public ModbusClientSpec(ModbusClientThread thread)
            : base()
        {
            Model = new Valrotia.DataModel<ModbusPoint>(thread);
            Points = new List<ModbusPointOrRangeMap>();
            Id = Guid.NewGuid();
            PendingOutput = new HashSet<ModbusPoint>();
            AllPoints = new List<ModbusPointMap>();
            Thread = thread;
            OutstandingTransactions = new List<ModbusAsyncTransaction>();
            TransactionQueue = new ModbusTransactionQueue(this);
        }

        /// <summary>
        /// Chains to the parameterless constructor to get fresh runtime containers, then Copy
        /// overwrites the configuration along with Id and Thread. The copy therefore shares the
        /// source's identity and thread but gets its own model, queues and point lists.
        /// </summary>
        public ModbusClientSpec(ModbusClientSpec orig)
            : this()
        {
            Copy(orig);
        }

        /// <summary>
        /// XmlSerializer uses this constructor, so a deserialized spec starts with no thread.
        /// </summary>
        public ModbusClientSpec()
            : this((ModbusClientThread)null)
        {

        }

        public void Copy(ModbusClientSpec orig)
        {
            Host = orig.Host;
            Port = orig.Port;
            UnitNumber = orig.UnitNumber;
            CanWriteMultipleCoils = orig.CanWriteMultipleCoils;
            CanWriteMultipleRegisters = orig.CanWriteMultipleRegisters;
            CanWriteSingleCoil = orig.CanWriteSingleCoil;
            CanWriteSingleRegister = orig.CanWriteSingleRegister;
            CanMaskWriteRegister = orig.CanMaskWriteRegister;
            PollingRateMs = orig.PollingRateMs;
            ResponseTimeoutMs = orig.ResponseTimeoutMs;
            ConnectionRetryMs = orig.ConnectionRetryMs;
            // The list is copied and then each map is replaced by its own Copy, so edits to the
            // copy's maps do not touch the source's.
            Points = new List<ModbusPointOrRangeMap>(orig.Points);
            Points = Points.Select(x=>x.Copy()).ToList();
            IsEnabled = orig.IsEnabled;
            DataDomain = orig.DataDomain;
            Name = orig.Name;
            OneBasedAddressing = orig.OneBasedAddressing;
            OneBasedBitAddressing = orig.OneBasedBitAddressing;
            BitOrderReversed = orig.BitOrderReversed;
            MaxMessageLength = orig.MaxMessageLength;
            // The Thread setter also updates this copy's own new Model.
            Thread = orig.Thread;
            Id = orig.Id;
            IsShared = orig.IsShared;
            SerializeTransactions = orig.SerializeTransactions;
        }

        /// <summary>
        /// Status is not carried over; CopyEx does that.
        /// </summary>
        public ModbusClientSpec Copy()
        {
            return new ModbusClientSpec(this);
        }

        public ModbusClientSpec CopyEx()
        {
            return new ModbusClientSpec(this) { Status = this.Status };
        }

        public int PointCount
        {
            get
            {
                // A point map counts 1 and a range counts its Count; for example, one point plus a
                // range of 8 gives 9. This matches the number of entries ComputeRangePoints
                // creates.
                return Points.Sum(x => (x is ModbusPointMap) ? 1 : (x as ModbusRangeMap).Count);
            }
        }

        /// <summary>
        /// Rebuilds AllPoints: point maps are added as they are, and each range becomes Count new
        /// point maps whose Connection is this spec.
        /// </summary>
        public void ComputeRangePoints()
        {
            List<ModbusPointOrRangeMap> srcPoints = Points;
            AllPoints.Clear();

            foreach (var point in srcPoints)
            {
                if (point is ModbusPointMap)
                {
                    AllPoints.Add(point as ModbusPointMap);
                }
                else
                {
                    ModbusDataType type = point.DataType;
                    ModbusRangeMap rangeMap = point as ModbusRangeMap;
                    for (int ix = 0; ix < rangeMap.Count; ix++)
                    {
                        bool bitExpand = false;
                        // BitStart equal to BitEnd, with BitStart at least 0, marks a range of
                        // single bits: every item shares one address and takes the next bit.
                        if (rangeMap.BitStart >= 0 && rangeMap.BitEnd == rangeMap.BitStart)
                        { // bit expansion
                            bitExpand = true;
                        }

                        int mapAddr = rangeMap.Address;
                        int mapBitStart = rangeMap.BitStart;
                        if (bitExpand)
                        {
                            // Example: Address 10, BitStart 4 and Count 3 give bits 4, 5 and 6 of
                            // address 10.
                            mapBitStart += ix;
                        }
                        else
                        {
                            // Other ranges step the address by one item's size. Address 100, Count
                            // 3 and two addresses per item give 100, 102 and 104.
                            mapAddr += ix * rangeMap.GetSingleItemAddrCount(type);
                        }

                        // PointName is used as a format string with the index plus NameOffset, so
                        // "Tag{0}" with NameOffset 1 names the items Tag1, Tag2 and Tag3.
                        ModbusPointMap pointMap = new ModbusPointMap()
                        {
                            Address = mapAddr,
                            Block = rangeMap.Block,
                            Type = rangeMap.Type,
                            PointName = string.Format(rangeMap.PointName, ix + rangeMap.NameOffset),
                            Connection = this,
                            AllowWrite = rangeMap.AllowWrite,
                            BitStart = mapBitStart,
                            BitEnd = bitExpand ? mapBitStart : rangeMap.BitEnd,
                            ArrayLength = rangeMap.ArrayLength,
                            Deadband = rangeMap.Deadband,
                            Transform = rangeMap.Transform
                            
                        };

                        AllPoints.Add(pointMap);
                    }
                }
            }
        }

        /// <summary>
        /// Id is compared, so a Copy equals its source, while two separately built specs, each
        /// given a new Guid, differ even with identical settings. Points are compared in order.
        /// </summary>
        public bool Equals(ModbusClientSpec other)
        {
            /* Do not compare runtime variables */
            return Host == other.Host
                && Port == other.Port
                && UnitNumber == other.UnitNumber
                && CanWriteMultipleCoils == other.CanWriteMultipleCoils
                && CanWriteMultipleRegisters == other.CanWriteMultipleRegisters
                && CanWriteSingleCoil == other.CanWriteSingleCoil
                && CanWriteSingleRegister == other.CanWriteSingleRegister
                && CanMaskWriteRegister == other.CanMaskWriteRegister
                && PollingRateMs == other.PollingRateMs
                && ConnectionRetryMs == other.ConnectionRetryMs
                && ResponseTimeoutMs == other.ResponseTimeoutMs
                && Points.SequenceEqual(other.Points)
                && DataDomain == other.DataDomain
                && IsEnabled == other.IsEnabled
                && Name == other.Name
                && OneBasedAddressing == other.OneBasedAddressing
                && OneBasedBitAddressing == other.OneBasedBitAddressing
                && BitOrderReversed == other.BitOrderReversed
                && MaxMessageLength == other.MaxMessageLength
                && Id == other.Id
                && IsShared == other.IsShared
                && SerializeTransactions == other.SerializeTransactions;
        }
    }
}
