/*
 * A bindable data record that holds nullable settings, a list of filter strings and a list of
 * OpcDaItem objects, each serialized under a [DataMember] name equal to its property name. Every
 * property setter compares the old and new values with the static object.Equals and raises
 * PropertyChanged only when they differ, so subscribers see one event for each real change.
 * CopyFrom pushes another instance's values through those same setters, reuses this instance's
 * collections, and fills Items with each source item's Copy. Copy builds a fresh instance on top
 * of CopyFrom. Equality and hashing stay those of object, so two instances are equal only when
 * they are the same reference, and Validate reports no errors.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Because the class is a data contract, serializers that honour it write only the members
    /// tagged [DataMember], under the Name given there. The PropertyChanged event and the private
    /// backing fields carry no tag and are left out.
    /// </summary>
    [DataContract]
    public class OpcDaServerConnection : IEquatable<OpcDaServerConnection>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the<see cref="OpcDaServerConnection" /> class.
        /// </summary>
        public OpcDaServerConnection() { }

        /// <summary>
        /// Initializes a new instance of the<see cref="OpcDaServerConnection" /> class.
        /// </summary>
        public OpcDaServerConnection(bool? Enabled = null, string Label = null, string Status = null, string Host = null, string Protocol = null, string ServerId = null, string Domain = null, string Pattern = null, int? UpdateRate = null, int? Flags = null, int? RetryTime = null, int? ReadMethod = null, int? WriteMethod = null, ObservableCollection<string> Filters = null, int? ConnectWait = null, int? ReadyWait = null, bool? IsUseProps = null, bool? IsReadOnly = null, bool? IsSendOnlyGood = null, bool? IsTimestampOverride = null, bool? IsForceDa3 = null, bool? IsNeverDa3 = null, bool? IsZeroFailed = null, bool? IsNeverBrowseTo = null, bool? IsNoInprocServer = null, bool? IsLoadMetadata = null, bool? IsManualSelection = null, bool? IsLoadAllItems = null, ObservableCollection<OpcDaItem> Items = null)
        {
            // A plain new OpcDaServerConnection() binds to the parameterless overload, not to this
            // all-optional one. Each assignment here goes through the public setter, but a new
            // object has no PropertyChanged subscribers yet. A null argument skips
            // OnPropertyChanged entirely, because object.Equals(null, null) is true and the
            // backing field already holds null.
            this.Enabled = Enabled;
            this.Label = Label;
            this.Status = Status;
            this.Host = Host;
            this.Protocol = Protocol;
            this.ServerId = ServerId;
            this.Domain = Domain;
            this.Pattern = Pattern;
            this.UpdateRate = UpdateRate;
            this.Flags = Flags;
            this.RetryTime = RetryTime;
            this.ReadMethod = ReadMethod;
            this.WriteMethod = WriteMethod;
            
            // The caller's collection is stored by reference, so later changes the caller makes to
            // it show up in this instance; CopyFrom fills a list owned by this instance instead.
            this.Filters = Filters;
            this.ConnectWait = ConnectWait;
            this.ReadyWait = ReadyWait;
            this.IsUseProps = IsUseProps;
            this.IsReadOnly = IsReadOnly;
            this.IsSendOnlyGood = IsSendOnlyGood;
            this.IsTimestampOverride = IsTimestampOverride;
            this.IsForceDa3 = IsForceDa3;
            this.IsNeverDa3 = IsNeverDa3;
            this.IsZeroFailed = IsZeroFailed;
            this.IsNeverBrowseTo = IsNeverBrowseTo;
            this.IsNoInprocServer = IsNoInprocServer;
            this.IsLoadMetadata = IsLoadMetadata;
            this.IsManualSelection = IsManualSelection;
            this.IsLoadAllItems = IsLoadAllItems;
            
            // Items is stored by reference in the same way as Filters, so the caller and this
            // instance share one list.
            this.Items = Items;
        }
        
        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled
        {
            get{ return _Enabled;}
            set
            {
                // The two-argument Equals here resolves to the static object.Equals, which treats
                // two nulls as equal and otherwise calls the first value's Equals. Setting Enabled
                // from null to true raises "Enabled", while setting true again raises nothing.
                if (!Equals(_Enabled, value))
                {
                    // The field is written before the event fires, so a handler that reads Enabled
                    // already sees the new value.
                    _Enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }
        private bool? _Enabled;

        /// <summary>
        /// Gets or Sets Label
        /// </summary>
        [DataMember(Name="Label", EmitDefaultValue=false)]
        public string Label
        {
            get{ return _Label;}
            set
            {
                // Strings compare by value and case-sensitively here, so assigning an equal but
                // separate string raises no event, while changing "a" to "A" does.
                if (!Equals(_Label, value))
                {
                    _Label = value;
                    OnPropertyChanged("Label");
                }
            }
        }
        private string _Label;

        /// <summary>
        /// Gets or Sets Status
        /// </summary>
        [DataMember(Name="Status", EmitDefaultValue=false)]
        public string Status
        {
            get{ return _Status;}
            set
            {
                if (!Equals(_Status, value))
                {
                    _Status = value;
                    OnPropertyChanged("Status");
                }
            }
        }
        private string _Status;

        /// <summary>
        /// Gets or Sets Host
        /// </summary>
        [DataMember(Name="Host", EmitDefaultValue=false)]
        public string Host
        {
            get{ return _Host;}
            set
            {
                if (!Equals(_Host, value))
                {
                    _Host = value;
                    OnPropertyChanged("Host");
                }
            }
        }
        private string _Host;

        /// <summary>
        /// Gets or Sets Protocol
        /// </summary>
        [DataMember(Name="Protocol", EmitDefaultValue=false)]
        public string Protocol
        {
            get{ return _Protocol;}
            set
            {
                if (!Equals(_Protocol, value))
                {
                    _Protocol = value;
                    OnPropertyChanged("Protocol");
                }
            }
        }
        private string _Protocol;

        /// <summary>
        /// Gets or Sets ServerId
        /// </summary>
        [DataMember(Name="ServerId", EmitDefaultValue=false)]
        public string ServerId
        {
            get{ return _ServerId;}
            set
            {
                if (!Equals(_ServerId, value))
                {
                    _ServerId = value;
                    OnPropertyChanged("ServerId");
                }
            }
        }
        private string _ServerId;

        /// <summary>
        /// Gets or Sets Domain
        /// </summary>
        [DataMember(Name="Domain", EmitDefaultValue=false)]
        public string Domain
        {
            get{ return _Domain;}
            set
            {
                if (!Equals(_Domain, value))
                {
                    _Domain = value;
                    OnPropertyChanged("Domain");
                }
            }
        }
        private string _Domain;

        /// <summary>
        /// Gets or Sets Pattern
        /// </summary>
        [DataMember(Name="Pattern", EmitDefaultValue=false)]
        public string Pattern
        {
            get{ return _Pattern;}
            set
            {
                if (!Equals(_Pattern, value))
                {
                    _Pattern = value;
                    OnPropertyChanged("Pattern");
                }
            }
        }
        private string _Pattern;

        /// <summary>
        /// Gets or Sets UpdateRate
        /// </summary>
        [DataMember(Name="UpdateRate", EmitDefaultValue=false)]
        public int? UpdateRate
        {
            // A nullable int is boxed before the comparison and compared by its number. Going from
            // 500 to 500 stays silent, and going from null to 500 raises "UpdateRate".
            get{ return _UpdateRate;}
            set
            {
                if (!Equals(_UpdateRate, value))
                {
                    _UpdateRate = value;
                    OnPropertyChanged("UpdateRate");
                }
            }
        }
        private int? _UpdateRate;

        /// <summary>
        /// Gets or Sets Flags
        /// </summary>
        [DataMember(Name="Flags", EmitDefaultValue=false)]
        public int? Flags
        {
            get{ return _Flags;}
            set
            {
                if (!Equals(_Flags, value))
                {
                    _Flags = value;
                    OnPropertyChanged("Flags");
                }
            }
        }
        private int? _Flags;

        /// <summary>
        /// Gets or Sets RetryTime
        /// </summary>
        [DataMember(Name="RetryTime", EmitDefaultValue=false)]
        public int? RetryTime
        {
            get{ return _RetryTime;}
            set
            {
                if (!Equals(_RetryTime, value))
                {
                    _RetryTime = value;
                    OnPropertyChanged("RetryTime");
                }
            }
        }
        private int? _RetryTime;

        /// <summary>
        /// Gets or Sets ReadMethod
        /// </summary>
        [DataMember(Name="ReadMethod", EmitDefaultValue=false)]
        public int? ReadMethod
        {
            get{ return _ReadMethod;}
            set
            {
                if (!Equals(_ReadMethod, value))
                {
                    _ReadMethod = value;
                    OnPropertyChanged("ReadMethod");
                }
            }
        }
        private int? _ReadMethod;

        /// <summary>
        /// Gets or Sets WriteMethod
        /// </summary>
        [DataMember(Name="WriteMethod", EmitDefaultValue=false)]
        public int? WriteMethod
        {
            get{ return _WriteMethod;}
            set
            {
                if (!Equals(_WriteMethod, value))
                {
                    _WriteMethod = value;
                    OnPropertyChanged("WriteMethod");
                }
            }
        }
        private int? _WriteMethod;

        /// <summary>
        /// Gets or Sets Filters
        /// </summary>
        [DataMember(Name="Filters", EmitDefaultValue=false)]
        public ObservableCollection<string> Filters
        {
            get{ return _Filters;}
            set
            {
                // A collection compares by reference here. Assigning a new collection with the
                // same strings still raises "Filters", whereas adding to or removing from the
                // current collection raises no PropertyChanged on this object, only the
                // collection's own CollectionChanged.
                if (!Equals(_Filters, value))
                {
                    _Filters = value;
                    OnPropertyChanged("Filters");
                }
            }
        }
        private ObservableCollection<string> _Filters;

        /// <summary>
        /// Gets or Sets ConnectWait
        /// </summary>
        [DataMember(Name="ConnectWait", EmitDefaultValue=false)]
        public int? ConnectWait
        {
            get{ return _ConnectWait;}
            set
            {
                if (!Equals(_ConnectWait, value))
                {
                    _ConnectWait = value;
                    OnPropertyChanged("ConnectWait");
                }
            }
        }
        private int? _ConnectWait;

        /// <summary>
        /// Gets or Sets ReadyWait
        /// </summary>
        [DataMember(Name="ReadyWait", EmitDefaultValue=false)]
        public int? ReadyWait
        {
            get{ return _ReadyWait;}
            set
            {
                if (!Equals(_ReadyWait, value))
                {
                    _ReadyWait = value;
                    OnPropertyChanged("ReadyWait");
                }
            }
        }
        private int? _ReadyWait;

        /// <summary>
        /// Gets or Sets IsUseProps
        /// </summary>
        [DataMember(Name="IsUseProps", EmitDefaultValue=false)]
        public bool? IsUseProps
        {
            get{ return _IsUseProps;}
            set
            {
                // Each bool? setting has three states. Moving from null to false counts as a
                // change and raises an event, and with EmitDefaultValue=false only the null state
                // is left out when serialized, so false is still written.
                if (!Equals(_IsUseProps, value))
                {
                    _IsUseProps = value;
                    OnPropertyChanged("IsUseProps");
                }
            }
        }
        private bool? _IsUseProps;

        /// <summary>
        /// Gets or Sets IsReadOnly
        /// </summary>
        [DataMember(Name="IsReadOnly", EmitDefaultValue=false)]
        public bool? IsReadOnly
        {
            get{ return _IsReadOnly;}
            set
            {
                if (!Equals(_IsReadOnly, value))
                {
                    _IsReadOnly = value;
                    OnPropertyChanged("IsReadOnly");
                }
            }
        }
        private bool? _IsReadOnly;

        /// <summary>
        /// Gets or Sets IsSendOnlyGood
        /// </summary>
        [DataMember(Name="IsSendOnlyGood", EmitDefaultValue=false)]
        public bool? IsSendOnlyGood
        {
            get{ return _IsSendOnlyGood;}
            set
            {
                if (!Equals(_IsSendOnlyGood, value))
                {
                    _IsSendOnlyGood = value;
                    OnPropertyChanged("IsSendOnlyGood");
                }
            }
        }
        private bool? _IsSendOnlyGood;

        /// <summary>
        /// Gets or Sets IsTimestampOverride
        /// </summary>
        [DataMember(Name="IsTimestampOverride", EmitDefaultValue=false)]
        public bool? IsTimestampOverride
        {
            get{ return _IsTimestampOverride;}
            set
            {
                if (!Equals(_IsTimestampOverride, value))
                {
                    _IsTimestampOverride = value;
                    OnPropertyChanged("IsTimestampOverride");
                }
            }
        }
        private bool? _IsTimestampOverride;

        /// <summary>
        /// Gets or Sets IsForceDa3
        /// </summary>
        [DataMember(Name="IsForceDa3", EmitDefaultValue=false)]
        public bool? IsForceDa3
        {
            get{ return _IsForceDa3;}
            set
            {
                if (!Equals(_IsForceDa3, value))
                {
                    _IsForceDa3 = value;
                    OnPropertyChanged("IsForceDa3");
                }
            }
        }
        private bool? _IsForceDa3;

        /// <summary>
        /// Gets or Sets IsNeverDa3
        /// </summary>
        [DataMember(Name="IsNeverDa3", EmitDefaultValue=false)]
        public bool? IsNeverDa3
        {
            get{ return _IsNeverDa3;}
            set
            {
                if (!Equals(_IsNeverDa3, value))
                {
                    _IsNeverDa3 = value;
                    OnPropertyChanged("IsNeverDa3");
                }
            }
        }
        private bool? _IsNeverDa3;

        /// <summary>
        /// Gets or Sets IsZeroFailed
        /// </summary>
        [DataMember(Name="IsZeroFailed", EmitDefaultValue=false)]
        public bool? IsZeroFailed
        {
            get{ return _IsZeroFailed;}
            set
            {
                if (!Equals(_IsZeroFailed, value))
                {
                    _IsZeroFailed = value;
                    OnPropertyChanged("IsZeroFailed");
                }
            }
        }
        private bool? _IsZeroFailed;

        /// <summary>
        /// Gets or Sets IsNeverBrowseTo
        /// </summary>
        [DataMember(Name="IsNeverBrowseTo", EmitDefaultValue=false)]
        public bool? IsNeverBrowseTo
        {
            get{ return _IsNeverBrowseTo;}
            set
            {
                if (!Equals(_IsNeverBrowseTo, value))
                {
                    _IsNeverBrowseTo = value;
                    OnPropertyChanged("IsNeverBrowseTo");
                }
            }
        }
        private bool? _IsNeverBrowseTo;

        /// <summary>
        /// Gets or Sets IsNoInprocServer
        /// </summary>
        [DataMember(Name="IsNoInprocServer", EmitDefaultValue=false)]
        public bool? IsNoInprocServer
        {
            get{ return _IsNoInprocServer;}
            set
            {
                if (!Equals(_IsNoInprocServer, value))
                {
                    _IsNoInprocServer = value;
                    OnPropertyChanged("IsNoInprocServer");
                }
            }
        }
        private bool? _IsNoInprocServer;

        /// <summary>
        /// Gets or Sets IsLoadMetadata
        /// </summary>
        [DataMember(Name="IsLoadMetadata", EmitDefaultValue=false)]
        public bool? IsLoadMetadata
        {
            get{ return _IsLoadMetadata;}
            set
            {
                if (!Equals(_IsLoadMetadata, value))
                {
                    _IsLoadMetadata = value;
                    OnPropertyChanged("IsLoadMetadata");
                }
            }
        }
        private bool? _IsLoadMetadata;

        /// <summary>
        /// Gets or Sets IsManualSelection
        /// </summary>
        [DataMember(Name="IsManualSelection", EmitDefaultValue=false)]
        public bool? IsManualSelection
        {
            get{ return _IsManualSelection;}
            set
            {
                if (!Equals(_IsManualSelection, value))
                {
                    _IsManualSelection = value;
                    OnPropertyChanged("IsManualSelection");
                }
            }
        }
        private bool? _IsManualSelection;

        /// <summary>
        /// Gets or Sets IsLoadAllItems
        /// </summary>
        [DataMember(Name="IsLoadAllItems", EmitDefaultValue=false)]
        public bool? IsLoadAllItems
        {
            get{ return _IsLoadAllItems;}
            set
            {
                if (!Equals(_IsLoadAllItems, value))
                {
                    _IsLoadAllItems = value;
                    OnPropertyChanged("IsLoadAllItems");
                }
            }
        }
        private bool? _IsLoadAllItems;

        /// <summary>
        /// Gets or Sets Items
        /// </summary>
        [DataMember(Name="Items", EmitDefaultValue=false)]
        public ObservableCollection<OpcDaItem> Items
        {
            get{ return _Items;}
            set
            {
                // Items follows the same reference rule as Filters: replacing the list raises
                // "Items", while editing the existing list does not.
                if (!Equals(_Items, value))
                {
                    _Items = value;
                    OnPropertyChanged("Items");
                }
            }
        }
        private ObservableCollection<OpcDaItem> _Items;
    
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Each value goes through StringBuilder.Append(object). A null setting therefore
            // prints nothing after the colon, true prints as True, and Filters and Items print the
            // collection's type name rather than their contents.
            var sb = new StringBuilder();
            sb.Append("class OpcDaServerConnection {\n");
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("  Label: ").Append(Label).Append("\n");
            sb.Append("  Status: ").Append(Status).Append("\n");
            sb.Append("  Host: ").Append(Host).Append("\n");
            sb.Append("  Protocol: ").Append(Protocol).Append("\n");
            sb.Append("  ServerId: ").Append(ServerId).Append("\n");
            sb.Append("  Domain: ").Append(Domain).Append("\n");
            sb.Append("  Pattern: ").Append(Pattern).Append("\n");
            sb.Append("  UpdateRate: ").Append(UpdateRate).Append("\n");
            sb.Append("  Flags: ").Append(Flags).Append("\n");
            sb.Append("  RetryTime: ").Append(RetryTime).Append("\n");
            sb.Append("  ReadMethod: ").Append(ReadMethod).Append("\n");
            sb.Append("  WriteMethod: ").Append(WriteMethod).Append("\n");
            sb.Append("  Filters: ").Append(Filters).Append("\n");
            sb.Append("  ConnectWait: ").Append(ConnectWait).Append("\n");
            sb.Append("  ReadyWait: ").Append(ReadyWait).Append("\n");
            sb.Append("  IsUseProps: ").Append(IsUseProps).Append("\n");
            sb.Append("  IsReadOnly: ").Append(IsReadOnly).Append("\n");
            sb.Append("  IsSendOnlyGood: ").Append(IsSendOnlyGood).Append("\n");
            sb.Append("  IsTimestampOverride: ").Append(IsTimestampOverride).Append("\n");
            sb.Append("  IsForceDa3: ").Append(IsForceDa3).Append("\n");
            sb.Append("  IsNeverDa3: ").Append(IsNeverDa3).Append("\n");
            sb.Append("  IsZeroFailed: ").Append(IsZeroFailed).Append("\n");
            sb.Append("  IsNeverBrowseTo: ").Append(IsNeverBrowseTo).Append("\n");
            sb.Append("  IsNoInprocServer: ").Append(IsNoInprocServer).Append("\n");
            sb.Append("  IsLoadMetadata: ").Append(IsLoadMetadata).Append("\n");
            sb.Append("  IsManualSelection: ").Append(IsManualSelection).Append("\n");
            sb.Append("  IsLoadAllItems: ").Append(IsLoadAllItems).Append("\n");
            sb.Append("  Items: ").Append(Items).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Json.NET follows the DataContract and DataMember attributes, so only tagged
            // properties are written under their given names. EmitDefaultValue=false drops every
            // null one, so an instance with only Label set becomes an indented object with that
            // single property.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The as cast turns null and any object of another type into null, which the typed
            // overload then answers with false.
            return this.Equals(obj as OpcDaServerConnection);
        }

        /// <summary>
        /// Returns true if OpcDaServerConnection instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcDaServerConnection to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcDaServerConnection other)
        {
            if (other == null)
                return false;

            // base.Equals is object's reference comparison. Two separately built instances with
            // identical settings are unequal, and the result of Copy never equals its source.
            return base.Equals(other);
        }
        
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash matches the identity-based Equals, so it stays the same when properties
            // change after the instance is placed in a hash set or dictionary.
            return base.GetHashCode();
        }

        /// <summary>
        /// Primitives, enums and strings come back unchanged, since they are immutable. Any other
        /// type gets a Copy method bound at run time through dynamic, so a type without an
        /// accessible Copy fails with a runtime binder exception, not a compile error.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            // For a nullable value type without a value, the comparison with null is true, so null
            // is returned at once.
            if (other == null)
            {
                return other;
            }
            else
            {
                // GetType on a boxed nullable that has a value reports the underlying type: an
                // int? holding 5 gives Int32, which is primitive, so the value is returned as it
                // is. Every call in CopyFrom passes a bool?, int? or string, so each takes this
                // pass-through path.
                var t = other.GetType();
                if (Nullable.GetUnderlyingType(t) != null)
                {
                    t = Nullable.GetUnderlyingType(t);
                }
                if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                {
                    return other;
                }
                else
                {
                    // dynamic defers the choice of Copy to run time, so the method found is the
                    // one on the value's actual runtime type.
                    return ((dynamic)other).Copy();
                }
            }
        }

        /// <summary>
        /// other must not be null, because the first read of other.Enabled would throw a
        /// NullReferenceException. Values go through the setters in declaration order, so
        /// PropertyChanged fires only for settings that actually differ, and copying an identical
        /// instance raises nothing for the scalar settings.
        /// </summary>
        public virtual void CopyFrom(OpcDaServerConnection other)
        {
            this.Enabled = CopyProperty(other.Enabled);
            this.Label = CopyProperty(other.Label);
            this.Status = CopyProperty(other.Status);
            this.Host = CopyProperty(other.Host);
            this.Protocol = CopyProperty(other.Protocol);
            this.ServerId = CopyProperty(other.ServerId);
            this.Domain = CopyProperty(other.Domain);
            this.Pattern = CopyProperty(other.Pattern);
            this.UpdateRate = CopyProperty(other.UpdateRate);
            this.Flags = CopyProperty(other.Flags);
            this.RetryTime = CopyProperty(other.RetryTime);
            this.ReadMethod = CopyProperty(other.ReadMethod);
            this.WriteMethod = CopyProperty(other.WriteMethod);
            {
                // An existing Filters collection is reused, so code that holds or watches it keeps
                // the same object and sees Clear and Add as CollectionChanged events. When Filters
                // is null, a new collection is created through the setter, which raises "Filters".
                // Either way Filters ends up non-null and empty when other.Filters is null.
                var z = this.Filters ?? (this.Filters = new ObservableCollection<string>());
                z.Clear();
                if (other.Filters != null)
                {
                    foreach (var filters in other.Filters)
                    {
                        // Strings are added one by one in the source's order, duplicates included.
                        z.Add(filters);
                    }
                }
            }
            this.ConnectWait = CopyProperty(other.ConnectWait);
            this.ReadyWait = CopyProperty(other.ReadyWait);
            this.IsUseProps = CopyProperty(other.IsUseProps);
            this.IsReadOnly = CopyProperty(other.IsReadOnly);
            this.IsSendOnlyGood = CopyProperty(other.IsSendOnlyGood);
            this.IsTimestampOverride = CopyProperty(other.IsTimestampOverride);
            this.IsForceDa3 = CopyProperty(other.IsForceDa3);
            this.IsNeverDa3 = CopyProperty(other.IsNeverDa3);
            this.IsZeroFailed = CopyProperty(other.IsZeroFailed);
            this.IsNeverBrowseTo = CopyProperty(other.IsNeverBrowseTo);
            this.IsNoInprocServer = CopyProperty(other.IsNoInprocServer);
            this.IsLoadMetadata = CopyProperty(other.IsLoadMetadata);
            this.IsManualSelection = CopyProperty(other.IsManualSelection);
            this.IsLoadAllItems = CopyProperty(other.IsLoadAllItems);
            {
                // Items is reused or created in the same way as Filters, so after CopyFrom it is
                // never null.
                var z = this.Items ?? (this.Items = new ObservableCollection<OpcDaItem>());
                z.Clear();
                if (other.Items != null)
                {
                    foreach (var items in other.Items)
                    {
                        // The list receives the result of each source item's Copy, not the item
                        // itself. The source list's elements are therefore not placed into this
                        // list.
                        z.Add(items.Copy());
                    }
                }
            }
        }
        
        /// <summary>
        /// The new instance starts with null collections, so CopyFrom gives it fresh Filters and
        /// Items lists. The source's PropertyChanged subscribers are not carried over, because the
        /// event is not copied.
        /// </summary>
        public virtual OpcDaServerConnection Copy()
        {
            var copy = new OpcDaServerConnection();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies the property changed.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means that a subscriber removed on another
            // thread between the null check and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
            {
               // The sender is this instance, and the name passed is the property's own name, such
               // as "Enabled", as each setter supplies it.
               handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // The method yields an empty sequence, so validation through Validator never reports
            // an object-level error for this type. As an explicit interface implementation, it can
            // be called only through an IValidatableObject reference.
            yield break;
        }
        
    }

}
