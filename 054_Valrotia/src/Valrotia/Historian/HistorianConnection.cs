/*
 * Keeps the configuration of one historian connection: its identity, status, flags and a
 * HistorianSettings object that holds a named list of SettingsProperty entries, subscribed points
 * and a deadband. The connection's constructor creates the settings and stamps them with the
 * historian type. InitializeSettings fills the property list according to ConnectionFlags, and
 * RebuildSettings clears and refills it while restoring earlier values by name. Label and
 * IsEnabled on the connection read and write the settings object, so Settings must not be null
 * when they are used. Setters return early on an unchanged value and otherwise raise
 * PropertyChanged. HistorianDataPoint adds the last written and last historized values to a data
 * point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Threading;
using Valrotia.Historian;
using System.ComponentModel;
using Scripting.SSharp.Runtime;

namespace Valrotia.Historian
{
    [XmlRoot]
    public class HistorianConnection : IConnectionConfig<HistorianConnection, DataPoint>, IEquatable<HistorianConnection>, IHistorianConnection, INotifyPropertyChanged
    {
        #region Data Members
        private Guid m_id;
        private ThreadClass m_thread;
        private string m_status;
        private HistorianSettings m_settings;
        private bool m_readConnection;
        /// <summary>
        /// By default forwarding, sampling and point selection are enabled. InitializeSettings
        /// tests the Forwarding and Sampling flags to decide which property groups exist, so
        /// changing the flags only reshapes the settings after InitializeSettings or
        /// RebuildSettings runs again.
        /// </summary>
        private HistorianConnectionFlags m_connectionFlags = HistorianConnectionFlags.Forwarding | HistorianConnectionFlags.Sampling | HistorianConnectionFlags.PointSelection;
        #endregion
        #region Properties
        public virtual HistorianConnectionFlags ConnectionFlags
        {
            get
            {
                return m_connectionFlags;
            }
            set
            {
                if (m_connectionFlags == value)
                {
                    return;
                }
                m_connectionFlags = value;
                OnPropertyChanged("ConnectionFlags");
            }
        }
        /// <summary>
        /// Has no backing field and reads the "Label" settings property instead. It returns null
        /// when that property does not exist yet, for example before InitializeSettings has added
        /// it.
        /// </summary>
        [XmlElement]
        public string Label
        {
            get
            {
                return Settings.Label;
            }
            set
            {
                if (string.Equals(Label, value, StringComparison.Ordinal))
                {
                    return;
                }
                // If the settings hold no "Label" property, HistorianSettings.Label drops the
                // value but still raises its own change event.
                Settings.Label = value;
                OnPropertyChanged("Label");
            }
        }

        [XmlIgnore]
        public Guid Id
        {
            get { return m_id; }
            set
            {
                if (m_id.Equals(value))
                {
                    return;
                }
                m_id = value;
                OnPropertyChanged("Id");
            }
        }

        [XmlIgnore]
        public ThreadClass Thread
        {
            get { return m_thread; }
            set
            {
                if (Equals(m_thread, value))
                {
                    return;
                }
                m_thread = value;
                OnPropertyChanged("Thread");
            }
        }

        [XmlIgnore]
        public string Status
        {
            get
            {
                return m_status;
            }
            set
            {
                if (string.Equals(m_status, value, StringComparison.Ordinal))
                {
                    return;
                }
                m_status = value;
                OnPropertyChanged("Status");
            }
        }

        [XmlElement]
        public HistorianSettings Settings
        {
            get
            {
                return m_settings;
            }
            // Label and IsEnabled are read through Settings, so replacing the settings object also
            // announces those two derived properties.
            set
            {
                if (Equals(m_settings, value))
                {
                    return;
                }
                m_settings = value;
                OnPropertyChanged("Label");
                OnPropertyChanged("IsEnabled");
                OnPropertyChanged("Settings");
            }
        }

        [XmlElement]
        public bool IsReadConnection
        {
            get
            {
                return m_readConnection;
            }
            set
            {
                if (m_readConnection == value)
                {
                    return;
                }
                m_readConnection = value;
                OnPropertyChanged("IsReadConnection");
            }
        }

        /// <summary>
        /// Marked XmlIgnore because the flag is persisted inside the Settings element.
        /// </summary>
        [XmlIgnore]
        public bool IsEnabled
        {
            get
            {
                return Settings.IsEnabled;
            }
            set
            {
                if (IsEnabled == value)
                {
                    return;
                }
                Settings.IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// The base getter always throws, so any code that reads ThreadType needs a derived class
        /// that overrides it.
        /// </summary>
        [XmlIgnore]
        public virtual Type ThreadType
        {
            get
            {
                throw new NotImplementedException("ThreadType must be implemented in derived classes");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Constructors
        /// <summary>
        /// Settings must exist before HistorianType is assigned to it. HistorianType is virtual, so
        /// a derived override runs here before the derived constructor body. SequenceNumber draws
        /// from the shared static counter: the first connection created gets 1 and the next gets 2.
        /// IsValid starts false in its field, so it is set true here.
        /// </summary>
        public HistorianConnection()
        {
            Id = Guid.NewGuid();
            Settings = new HistorianSettings();
            Settings.HistorianType = HistorianType;
            SequenceNumber = ++LastSequenceNumber;
            IsValid = true;
        }
        #endregion
        #region Methods
        public void SetIdentity(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// The base versions of AddPoint and ClearPoints throw. Only derived connections that
        /// override them can accept points.
        /// </summary>
        public virtual void AddPoint(string pointName)
        {
            throw new NotImplementedException();
        }

        public virtual void ClearPoints()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The "as" cast gives null when the config does not implement IHistorianConnection. The
        /// overload below then dereferences that null and throws.
        /// </summary>
        public void CopyFrom(IConnectionConfig<HistorianConnection, DataPoint> iother)
        {
            CopyFrom(iother as IHistorianConnection);
        }

        /// <summary>
        /// Creates the runtime type through its public parameterless constructor, so the copy
        /// starts with a new Id and default settings before CopyFrom overwrites them.
        /// ConnectionFlags, Thread and Status are not among the copied values, so the copy keeps
        /// its constructor defaults for those.
        /// </summary>
        public virtual IHistorianConnection Copy()
        {
            var copy = Activator.CreateInstance(GetType()) as HistorianConnection;
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// The settings are copied into the existing object rather than replaced, so anything bound
        /// to this Settings instance keeps working. Settings.CopyFrom also copies the "Label"
        /// property, so the label ends up taken from the other settings either way.
        /// </summary>
        public virtual void CopyFrom(IHistorianConnection other)
        {
            Id = other.Id;
            Label = other.Label;
            IsReadConnection = other.IsReadConnection;
            Settings.CopyFrom(other.Settings);
            IsValid = other.IsValid;
        }

        /// <summary>
        /// Differing runtime types never compare equal, even with identical data. A null argument
        /// throws on GetType.
        /// </summary>
        public bool Equals(HistorianConnection other)
        {
            if (GetType() != other.GetType())
            {
                return false;
            }
            return Id.Equals(other.Id) &&
                Label == other.Label &&
                IsReadConnection == other.IsReadConnection &&
                Settings.Equals(other.Settings) &&
                ConnectionFlags == other.ConnectionFlags;
        }

        public virtual void SetStatus(string status)
        {
            Status = status;
        }

        public const string GeneralHistorianTranslationDomain = "generalhistorian";

        /// <summary>
        /// Translates text through the connection's thread when one is assigned. Otherwise it uses
        /// the main plugin thread with the general historian domain. InitializeSettings passes
        /// every label and category through here, so their language depends on whether Thread is
        /// set when it runs.
        /// </summary>
        public virtual string _(string text)
        {
            if (Thread != null)
            {
                return Thread._(text);
            }
            return PluginClass.m_MainThread._(GeneralHistorianTranslationDomain, text);
        }

        /// <summary>
        /// Copy builds an independent snapshot by copying each property, so clearing the live list
        /// does not lose the values. Clear removes every property, including preserved ones,
        /// because it bypasses the IsPreserved check in RemoveProperty(string). InitializeSettings
        /// then re-adds the set matching the current flags, and values come back only for names
        /// that exist again. Example: with Sampling cleared from the flags, "SamplingEnabled" is
        /// not re-added and its old value is dropped.
        /// </summary>
        public void RebuildSettings()
        {
            HistorianSettings undo = Settings.Copy();
            Settings.Properties.Clear();
            InitializeSettings();
            foreach (var prop in undo.Properties)
            {
                var newProp = Settings.Properties.FirstOrDefault(x => x.Name == prop.Name);
                if (newProp != null)
                {
                    newProp.SetValue(prop.Value);
                }
            }
        }

        /// <summary>
        /// Can run on a populated list. AddProperty updates the metadata of an existing property of
        /// the same name but keeps its value, so stored values survive. The sort orders group the
        /// properties into sections: 0 and 20–24 for connection settings, 55–56 for name changes,
        /// 60–66 for sampling and 70–73 for forwarding.
        /// </summary>
        public virtual void InitializeSettings()
        {
            Settings.AddIdentifier("Label", _("Label"), _("Connection Settings"), 0, string.Empty);
            // The default accumulation time is 5 * 1000 = 5000 ms.
            Settings.AddInteger("AccumulationMs", _("Accumulation time (ms)"), _("Connection Settings"), 20, 5 * 1000);
            Settings.AddInteger("MaxBufferedValues", _("Maximum # of buffered values"), _("Connection Settings"), 21, 1000);
            Settings.AddBoolean("ReadOnly", _("Read-only - do not write to database"), _("Connection Settings"), 22, false);
            Settings.AddBoolean("LogWrites", _("Log writes at information level"), _("Connection Settings"), 24, false);
            Settings.AddString("NamePattern", _("Point name pattern"), _("Modify Point Names"), 55, string.Empty);
            Settings.AddString("NameReplacement", _("Point name replacement"), _("Modify Point Names"), 56, string.Empty);

            if (ConnectionFlags.HasFlag(HistorianConnectionFlags.Sampling))
            {
                Settings.AddBoolean("SamplingEnabled", _("Enable data sampling"), _("Data Sampling"), 60, false);
                Settings.AddInteger("CombineInterval", _("Sampling interval (ms)"), _("Data Sampling"), 61, 0);
                Settings.AddEnum("AccumulationType", _("Sampling type"), typeof(AccumulationTypes), _("Data Sampling"), 62, AccumulationTypes.MinMax);
                Settings.AddBoolean("IgnoreBadQuality", _("Ignore bad quality data"), _("Data Sampling"), 63, true);
                Settings.AddBoolean("IsSorted", _("Sort data by timestamp"), _("Data Sampling"), 64, true);
                Settings.AddBoolean("SendAllPoints", _("Snapshot by accumulation time"), _("Data Sampling"), 65, false);
                Settings.AddBoolean("TimestampSnapshot", _("Set snapshot times to system time"), _("Data Sampling"), 66, false);
            }
            else
            {
                // RemoveProperty(string) skips properties marked with Preserve, so a preserved
                // property stays even when its feature flag is off.
                Settings.RemoveProperty("SamplingEnabled");
                Settings.RemoveProperty("CombineInterval");
                Settings.RemoveProperty("AccumulationType");
                Settings.RemoveProperty("IgnoreBadQuality");
                Settings.RemoveProperty("IsSorted");
                Settings.RemoveProperty("SendAllPoints");
                Settings.RemoveProperty("TimestampSnapshot");
            }

            if (ConnectionFlags.HasFlag(HistorianConnectionFlags.Forwarding))
            {
                Settings.AddBoolean("EnableForwarding", _("Enable historical data forwarding"), _("Forwarding"), 70, false);
                Settings.AddProperty(new SettingsProperty("ForwardingStrategy", null, _("Forwarding strategy"), "ForwardingStrategyKey", string.Empty, _("Forwarding"), 71, string.Empty, null));
                // A fresh GUID is only the default. When "ForwardingId" already exists,
                // AddProperty keeps its stored value, so the client ID does not change on later
                // calls.
                Settings.AddString("ForwardingId", _("Unique forwarding client ID"), _("Forwarding"), 72, Guid.NewGuid().ToString());
                Settings.AddProperty(new SettingsProperty("ResetToId", null, _("Override read location"), "ResetControlKey", string.Empty, _("Forwarding"), 73, string.Empty, null));
            }
            else
            {
                Settings.RemoveProperty("EnableForwarding");
                Settings.RemoveProperty("ForwardingStrategy");
                Settings.RemoveProperty("ForwardingId");
                Settings.RemoveProperty("ResetToId");
            }
        }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null invocation.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region IHistorianConnection
        /// <summary>
        /// The base connection reports the type id registered for DataHubHistorian. The constructor
        /// stores this in the settings, and CanRead uses it to find the plugin type.
        /// </summary>
        public virtual string HistorianType
        {
            get
            {
                return Historian.GetHistorianTypeId(typeof(DataHubHistorian));
            }
        }

        private bool m_valid = false;
        [XmlIgnore]
        public bool IsValid
        {
            get
            {
                return m_valid;
            }
            set
            {
                if (m_valid == value)
                {
                    return;
                }
                m_valid = value;
                OnPropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Computed on every read. It finds the plugin type whose Id equals HistorianType and reads
        /// that type's public static CanRead through reflection. FlattenHierarchy lets it find a
        /// static inherited from a base type. It returns false when there is no matching plugin or
        /// no such property, and the cast throws if the property is not a bool.
        /// </summary>
        [XmlIgnore]
        public bool CanRead
        {
            get
            {
                var historians = Historian.GetHistorianTypes(false);

                HistorianPluginType match = historians.FirstOrDefault(x => x.Id == HistorianType);
                if (match != null)
                {
                    var prop = match.Type.GetProperty("CanRead", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    if (prop !=null)
                    {
                        return (bool)prop.GetValue(null);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Shared by all connections and only ever incremented, so each instance gets a larger
        /// number than the ones created before it.
        /// </summary>
        private static int LastSequenceNumber = 0;
        [XmlIgnore]
        public int SequenceNumber;
        #endregion
    }

    public class HistorianDataPoint : DataPoint, INotifyPropertyChanged
    {
        #region Data Members
        private PointVQT m_lastWrittenValue;
        private PointVQT m_lastHistorizedValue;
        #endregion
        #region Properties
        public PointVQT LastWrittenValue
        {
            get
            {
                return m_lastWrittenValue;
            }
            set
            {
                // The comparison uses object.Equals, so notification fires only when PointVQT's
                // own equality reports a different value. This includes a change to or from null.
                if (Equals(m_lastWrittenValue, value))
                {
                    return;
                }
                m_lastWrittenValue = value;
                OnPropertyChanged("LastWrittenValue");
            }
        }
        public PointVQT LastHistorizedValue
        {
            get
            {
                return m_lastHistorizedValue;
            }
            set
            {
                if (Equals(m_lastHistorizedValue, value))
                {
                    return;
                }
                m_lastHistorizedValue = value;
                OnPropertyChanged("LastHistorizedValue");
            }
        }
        #endregion 

    }

    [XmlRoot]
    public class HistorianSettings : INotifyPropertyChanged, IEquatable<HistorianSettings>
    {
        #region Data Members
        private string _HistorianType;
        private bool _IsEnabled;
        private ObservableCollection<string> _Points;
        private SettingsList _Properties;
        private HistorianDeadband _Deadband;
        #endregion
        #region Properties
        [XmlElement]
        public string HistorianType
        {
            get { return _HistorianType; }
            set
            {
                if (string.Equals(_HistorianType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _HistorianType = value;
                OnPropertyChanged("HistorianType");
            }
        }

        [XmlElement]
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (_IsEnabled == value)
                {
                    return;
                }
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        [XmlElement]
        public ObservableCollection<string> Points
        {
            get { return _Points; }
            set
            {
                if (Equals(_Points, value))
                {
                    return;
                }
                _Points = value;
                OnPropertyChanged("Points");
            }
        }

        [XmlElement]
        public SettingsList Properties
        {
            get { return _Properties; }
            // Label is derived from this list, so its change is announced too. The constructor
            // attaches the CollectionChanged handler to the list it creates, but this setter does
            // not subscribe a list assigned later.
            set
            {
                if (Equals(_Properties, value))
                {
                    return;
                }
                _Properties = value;
                OnPropertyChanged("Item");
                OnPropertyChanged("Label");
                OnPropertyChanged("Item");
                OnPropertyChanged("Properties");
            }
        }

        [XmlElement]
        public HistorianDeadband Deadband
        {
            get { return _Deadband; }
            set
            {
                if (Equals(_Deadband, value))
                {
                    return;
                }
                _Deadband = value;
                OnPropertyChanged("Deadband");
            }
        }

        [XmlIgnore]
        public string Label
        {
            // Looks up the property through the name indexer and yields null when "Label" has not
            // been added.
            get
            {
                var prop = this["Label"];
                return prop == null ? null : prop.Value;
            }
            set
            {
                if (string.Equals(Label, value, StringComparison.Ordinal))
                {
                    return;
                }
                var prop = this["Label"];
                if (prop != null)
                {
                    prop.SetValue(value);
                }
                OnPropertyChanged("Label");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Constructors
        /// <summary>
        /// Properties is assigned before the handler is attached, so the subscription lands on this
        /// list. The HistorianType default is overwritten by the connection constructor with the
        /// connection's own type.
        /// </summary>
        public HistorianSettings()
        {
            Points = new ObservableCollection<string>();
            Properties = new SettingsList();
            HistorianType = "DataHub Historian";
            IsEnabled = true;
            Deadband = new HistorianDeadband();
            Properties.CollectionChanged += Properties_CollectionChanged;
        }
        #endregion

        /// <summary>
        /// Sets the owning settings on each added or replacing property so the property can reach
        /// its parent. Removed items are left unchanged, and Reset events, such as the one from
        /// Clear, are ignored.
        /// </summary>
        void Properties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ((e.Action == NotifyCollectionChangedAction.Add)
                || e.Action == NotifyCollectionChangedAction.Replace)
            {
                if (e.NewItems != null)
                {
                    foreach (SettingsProperty item in e.NewItems)
                    {
                        item.ParentSettings = this;
                    }
                }
            }
        }
        #region Methods
        /// <summary>
        /// The points are snapshotted before clearing, so copying from this same instance does not
        /// empty the source mid-loop. The Points collection instance is kept, so its observers stay
        /// attached. Properties are matched by name. Example: this {Label, A} and other {Label, B}
        /// remove A, add a copy of B and update Label in place. Removal here does not check
        /// IsPreserved.
        /// </summary>
        public void CopyFrom(HistorianSettings other)
        {
            HistorianType = other.HistorianType;
            IsEnabled = other.IsEnabled;

            var otherPoints = new List<string>(other.Points);
            Points.Clear();
            foreach (string item in otherPoints)
            {
                Points.Add(item);
            }

            var items = new List<SettingsProperty>(other.Properties);
            var toRemove = Properties.Except(other.Properties, (x, y) => x.Name == y.Name).ToList();
            var toAdd = other.Properties.Except(Properties, (x, y) => x.Name == y.Name).ToList();
            var toUpdate = other.Properties.Intersect(Properties, (x, y) => x.Name == y.Name).ToList();
            foreach (var prop in toRemove)
            {
                RemoveProperty(prop);
            }

            foreach (var prop in toAdd)
            {
                AddProperty(prop.Copy());
            }

            foreach (var prop in toUpdate)
            {
                var local = Properties.FirstOrDefault(x => x.Name == prop.Name);
                local.CopyFrom(prop);
            }

            Deadband.CopyFrom(other.Deadband);
        }

        public HistorianSettings Copy()
        {
            HistorianSettings newSettings = new HistorianSettings();
            newSettings.CopyFrom(this);
            return newSettings;
        }

        /// <summary>
        /// Points and Properties must match element by element in the same order, so identical
        /// properties in a different order compare unequal. Deadband is not part of the comparison,
        /// and a null argument throws.
        /// </summary>
        public bool Equals(HistorianSettings other)
        {
            if (HistorianType != other.HistorianType ||
                IsEnabled != other.IsEnabled)
            {
                return false;
            }
            return Points.SequenceEqual(other.Points) &&
                Properties.SequenceEqual(other.Properties);
        }

        /// <summary>
        /// A preserved property survives RemoveProperty(string), and so survives the flag-based
        /// removals in InitializeSettings. It does not survive Properties.Clear.
        /// </summary>
        public void Preserve(string name)
        {
            SettingsProperty prop = Properties.FirstOrDefault(p => p.Name == name);
            if (prop!=null)
            {
                prop.IsPreserved = true;
            }
        }

        /// <summary>
        /// Returns true only when a new property was inserted. For an existing name, the passed
        /// object is discarded after its metadata is copied over, and the existing Value and
        /// IsPreserved are kept.
        /// </summary>
        public bool AddProperty(SettingsProperty prop)
        {
            bool added = false;
            var existing = Properties.FirstOrDefault(p => p.Name == prop.Name);
            if (existing == null)
            {
                Properties.Add(prop);
                added = true;
            }
            else
            {
                existing.Category = prop.Category;
                existing.EnumType = prop.EnumType;
                existing.Label = prop.Label;
                existing.Placeholder = prop.Placeholder;
                existing.SortOrder = prop.SortOrder;
                existing.Type = prop.Type;
                existing.Data = prop.Data;
            }

            return added;
        }

        /// <summary>
        /// Returns the property whenever it exists, even when it was preserved and kept, so a
        /// non-null result does not mean it was removed.
        /// </summary>
        public SettingsProperty RemoveProperty(string name)
        {
            var prop = Properties.FirstOrDefault(x => x.Name == name);
            if (prop != null && !prop.IsPreserved)
            {
                RemoveProperty(prop);
            }
            return prop;
        }

        public SettingsProperty RemoveProperty(SettingsProperty prop)
        {
            if (prop != null)
            {
                Properties.Remove(prop);
            }
            return prop;
        }

        public bool AddEnum(string name, string label, Type enumType, string category, int sortOrder, object value)
        {
            var prop = new SettingsProperty(name, null, label, "Enum", enumType, category, sortOrder, value);
            return AddProperty(prop);
        }

        public bool AddInteger(string name, string label, string category, int sortOrder, long value)
        {
            var prop = new SettingsProperty(name, null, label, "Integer", string.Empty, category, sortOrder, value);
            return AddProperty(prop);
        }
        public bool AddBoolean(string name, string label, string category, int sortOrder, bool value)
        {
            var prop = new SettingsProperty(name, null, label, "Boolean", string.Empty, category, sortOrder, value);
            return AddProperty(prop);
        }
        public bool AddDouble(string name, string label, string category, int sortOrder, double value)
        {
            var prop = new SettingsProperty(name, null, label, "Real", string.Empty, category, sortOrder, value);
            return AddProperty(prop);
        }
        public bool AddFile(string name, string label, string category, int sortOrder, string filename, string filter)
        {
            var prop = new SettingsProperty(name, null, label, "File", string.Empty, category, sortOrder, filename, new FilePropertyData(filter));
            return AddProperty(prop);
        }

        public bool AddFolder(string name, string label, string category, int sortOrder, string foldername)
        {
            var prop = new SettingsProperty(name, null, label, "Folder", string.Empty, category, sortOrder, foldername, null);
            return AddProperty(prop);
        }

        public bool AddString(string name, string label, string category, int sortOrder, string value)
        {
            var prop = new SettingsProperty(name, null, label, "String", string.Empty, category, sortOrder, value);
            return AddProperty(prop);
        }

        public bool AddIdentifier(string name, string label, string category, int sortOrder, string value)
        {
            var prop = new SettingsProperty(name, null, label, "Identifier", string.Empty, category, sortOrder, value);
            return AddProperty(prop);
        }

        public bool AddPassword(string name, string label, string category, int sortOrder, string value)
        {
            var prop = new SettingsProperty(name, null, label, "Password", string.Empty, category, sortOrder, value);
            return AddProperty(prop);
        }

        /// <summary>
        /// Goes through SettingsList.AddAspEditor instead of AddProperty, and reports success as a
        /// non-null result.
        /// </summary>
        public bool AddEditor(string id, string label, string category, int sortOrder, AspPropertyData propertyData)
        {
            var asp = Properties.AddAspEditor(id, label, category, sortOrder, string.Empty, propertyData);
            return asp != null;
        }

        /// <summary>
        /// Returns 0 both when the property is missing and when its text is not a whole number.
        /// Example: "5000" gives 5000, and "5s" gives 0 because TryParse fails.
        /// </summary>
        public long GetInt(string name)
        {
            long valueRaw = 0;
            var prop = Properties.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                long.TryParse(prop.Value, out valueRaw);
            }
            return valueRaw;
        }

        /// <summary>
        /// Like GetInt, returns 0 for a missing property or unparsable text. double.TryParse reads
        /// the text with the current culture's number format.
        /// </summary>
        public double GetDouble(string name)
        {
            double valueRaw = 0;
            var prop = Properties.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                double.TryParse(prop.Value, out valueRaw);
            }
            return valueRaw;
        }

        /// <summary>
        /// A password property is reported as the literal "&lt;hidden&gt;". A missing property
        /// gives null.
        /// </summary>
        public string GetString(string name)
        {
            string result = null;
            var prop = Properties.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                if (prop.IsPassword)
                {
                    result = "<hidden>";
                }
                else
                {
                    result = prop.Value;
                }
            }
            return result;
        }

        [PromoteAttribute(false)]
        public string GetPasswordString(string name)
        {
            string result = null;
            var prop = Properties.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                result = prop.Value;
            }
            return result;
        }

        /// <summary>
        /// Accepts "true" or "false" in any letter case first, then falls back to integers.
        /// Example: "0" gives false and "2" gives true. Any other text, or a missing property,
        /// gives false.
        /// </summary>
        public bool GetBoolean(string name)
        {
            bool valueRaw = false;
            var prop = Properties.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                if (!bool.TryParse(prop.Value, out valueRaw))
                {
                    int temp;
                    if (int.TryParse(prop.Value, out temp))
                    {
                        valueRaw = temp != 0;
                    }
                }
            }
            return valueRaw;
        }

        /// <summary>
        /// Get the internal value for an enum
        /// </summary>
        public object GetEnum(string name)
        {
            // Returns null when no property has that name. Otherwise it returns whatever
            // GetEnumValue yields for the stored text.
            var prop = Properties.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                return prop.GetEnumValue(prop.Value);
            }
            return null;
        }

        /// <summary>
        /// Returns default(T) when the property is missing or has no enum value. The cast throws if
        /// the boxed value cannot be unboxed to T.
        /// </summary>
        public T GetEnum<T>(string name)
        {
            var prop = Properties.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                var result = prop.GetEnumValue(prop.Value);
                if (result != null)
                {
                    return (T)result;
                }
            }
            return default(T);
        }
        /// <summary>
        /// Returns null and changes nothing when no property has that name.
        /// </summary>
        public SettingsProperty SetPropertyValue(string propertyName, object value)
        {
            var item = this[propertyName];
            if (item != null)
            {
                item.SetValue(value);
            }
            return item;
        }
        #endregion
        #region Indexers
        /// <summary>
        /// Returns the stored property for passwords too, unlike GetString and the integer indexer.
        /// A missing name gives null.
        /// </summary>
        public SettingsProperty this[string name]
        {
            get
            {
                var prop = Properties.FirstOrDefault(p => p.Name == name);
                if (prop != null)
                {
                    if (prop.IsPassword)
                    {
                        return prop;
                    }
                }
                return prop;
            }
        }

        public SettingsProperty this[int index]
        {
            get
            {
                // An index outside the list throws. For a password property, the result is the
                // string "<hidden>" converted to SettingsProperty, not the stored property.
                var prop = Properties[index];
                if (prop != null)
                {
                    if (prop.IsPassword)
                    {
                        return (SettingsProperty)"<hidden>";
                    }
                }
                return prop;
            }
        }

        #endregion

        /// <summary>
        /// Virtual, so a derived settings class can intercept every change notification raised by
        /// the setters above.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var eh = PropertyChanged;
            if (eh != null)
            {
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
