/*
 * Keeps an observable, name-keyed collection of typed settings whose values are stored as text and
 * converted on demand. SettingsList finds properties by name, and the first match wins. It keeps
 * removed properties aside so that re-adding a name brings back the old instance and its value,
 * and its typed getters fall back to 0, false, null or default when a name is missing or the text
 * doesn't parse. SettingsProperty holds one setting and keeps its text Value and typed RawValue in
 * step while raising change notifications. SettingType's converter tables pick the conversion by
 * Type, so Type must be set before a value.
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
    /// Names are expected to be unique; every lookup takes the first property whose Name matches
    /// with a case-sensitive ==.
    /// </summary>
    public class SettingsList : System.Collections.ObjectModel.ObservableCollection<SettingsProperty>
        , IEquatable<SettingsList>
    {
        /// <summary>
        /// Properties taken out by RemoveProperty, so that AddProperty can put the same instance
        /// back with its value; RemoveProperty first drops any older entry of the same name, so
        /// each name appears here at most once.
        /// </summary>
        private List<SettingsProperty> DeletedItems = new List<SettingsProperty>();

        /// <summary>
        /// Makes this list match other by name while keeping the surviving instances: names missing
        /// from other are removed, names found only in other are added as copies, and shared names
        /// are updated in place, so listeners on those instances stay attached. Added copies go to
        /// the end, so item order can differ from other's. Removals here bypass DeletedItems.
        /// </summary>
        public void CopyFrom(SettingsList other)
        {
            var removedProps = this.Except(other, (x, y) => x.Name == y.Name).ToList();
            var addedProps = other.Except(this, (x, y) => x.Name == y.Name).ToList();
            var commonProps = other.Intersect(this, (x, y) => x.Name == y.Name).ToList();

            foreach (var prop in removedProps)
            {
                this.Remove(prop);
            }
            foreach (var prop in addedProps)
            {
                this.Add(prop.Copy());
            }
            // Updating in place raises PropertyChanged only for fields that really differ, since
            // each setter ignores equal values.
            foreach (var prop in commonProps)
            {
                var myprop = this.FirstOrDefault(x => x.Name == prop.Name);
                myprop.CopyFrom(prop);
            }
        }

        /// <summary>
        /// Every property is new to the empty list, so each is duplicated through
        /// SettingsProperty.Copy; the Data objects are shared, not duplicated.
        /// </summary>
        public SettingsList Copy()
        {
            SettingsList other = new SettingsList();
            other.CopyFrom(this);
            return other;
        }

        /// <summary>
        /// SequenceEqual uses SettingsProperty.Equals through IEquatable, so both lists must hold
        /// equal properties in the same order; other must not be null.
        /// </summary>
        public bool Equals(SettingsList other)
        {
            return this.SequenceEqual(other);
        }

        public SettingsProperty FindProperty(string name)
        {
            return this.FirstOrDefault(x => x.Name == name);
        }

        public bool HaveProperty(string name)
        {
            return FindProperty(name) != null;
        }

        /// <summary>
        /// Moves the named property into DeletedItems and returns it, or returns null when the list
        /// has no such property; an older deleted entry of that name is discarded first even when
        /// nothing is then removed, e.g. a name found only in DeletedItems is dropped and null is
        /// returned.
        /// </summary>
        public SettingsProperty RemoveProperty(string name)
        {
            var removeProp = DeletedItems.FirstOrDefault(x => x.Name == name);
            if (removeProp != null)
                DeletedItems.Remove(removeProp);

            removeProp = FindProperty(name);
            if (removeProp != null)
            {
                this.Remove(removeProp);
                DeletedItems.Add(removeProp);
            }

            return removeProp;
        }

        /// <summary>
        /// Adds prop unless its name already exists in the list or in DeletedItems. An existing or
        /// revived property keeps its instance and Value, and only its descriptive fields and Data
        /// are taken from prop. For example, AddInteger("port", ..., 80) when "port" already holds
        /// "8080" returns the existing property still holding "8080", so the value passed acts only
        /// as a default for a new name.
        /// </summary>
        public SettingsProperty AddProperty(SettingsProperty prop)
        {
            var dosave = false;
            var existingProp = FindProperty(prop.Name);
            if (existingProp == null)
            {
                // A previously removed property of this name is revived, so a remove-then-add
                // cycle restores the earlier value.
                var undead = DeletedItems.FirstOrDefault(x => x.Name == prop.Name);
                if (undead != null)
                {
                    DeletedItems.Remove(undead);
                    this.Add(undead);
                    existingProp = undead;
                }
            }
            if (existingProp == null)
            {
                // prop itself is stored, not a copy, so the caller's instance becomes the list's
                // member.
                this.Add(prop);
                existingProp = prop;
                dosave = true;
            }
            else
            {
                // Value is left untouched here, so the setting's current value survives a re-add.
                existingProp.Category = prop.Category;
                existingProp.EnumType = prop.EnumType;
                existingProp.Label = prop.Label;
                existingProp.Placeholder = prop.Placeholder;
                existingProp.SortOrder = prop.SortOrder;
                existingProp.Type = prop.Type;
                existingProp.Data = prop.Data;
            }

            return existingProp;
        }

        /// <summary>
        /// The enum's full type name goes into EnumType, and the member's name becomes the stored
        /// text: passing a member B stores "B", while a value whose text isn't a member name, such
        /// as the number 1, stores null.
        /// </summary>
        public SettingsProperty AddEnum(string name, string label, Type enumType, string category, int sortOrder, object value)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.Enum, enumType, category, sortOrder, value, null);
            return AddProperty(prop);
        }

        public SettingsProperty AddInteger(string name, string label, string category, int sortOrder, Int64 value)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.Integer, string.Empty, category, sortOrder, value, null);
            return AddProperty(prop);
        }

        public SettingsProperty AddBoolean(string name, string label, string category, int sortOrder, Boolean value)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.Boolean, string.Empty, category, sortOrder, value, null);
            return AddProperty(prop);
        }

        public SettingsProperty AddDouble(string name, string label, string category, int sortOrder, Double value)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.Real, string.Empty, category, sortOrder, value, null);
            return AddProperty(prop);
        }

        /// <summary>
        /// The filter is kept in a FilePropertyData attached as Data; the file name is the value.
        /// </summary>
        public SettingsProperty AddFile(string name, string label, string category, int sortOrder, string filename, string filter)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.File, string.Empty, category, sortOrder, filename, new FilePropertyData(filter));
            return AddProperty(prop);
        }

        public SettingsProperty AddFolder(string name, string label, string category, int sortOrder, string foldername)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.Folder, string.Empty, category, sortOrder, foldername, null);
            return AddProperty(prop);
        }

        public SettingsProperty AddString(string name, string label, string category, int sortOrder, string value)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.String, string.Empty, category, sortOrder, value, null);
            return AddProperty(prop);
        }

        public SettingsProperty AddIdentifier(string name, string label, string category, int sortOrder, string value)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.Identifier, string.Empty, category, sortOrder, value, null);
            return AddProperty(prop);
        }

        /// <summary>
        /// The password is kept as plain text in Value; GetString and the string indexer mask it
        /// when read.
        /// </summary>
        public SettingsProperty AddPassword(string name, string label, string category, int sortOrder, string value)
        {
            SettingsProperty prop = new SettingsProperty(name, null, label, SettingType.Password, string.Empty, category, sortOrder, value, null);
            return AddProperty(prop);
        }

        /// <summary>
        /// Created with the Editor type, whose text is "EditorDocument", and with propertyData
        /// attached as Data.
        /// </summary>
        public SettingsProperty AddAspEditor(string id, string label, string category, int sortOrder, string value, AspPropertyData propertyData)
        {
            SettingsProperty prop = new SettingsProperty(id, null, label, SettingType.Editor, string.Empty, category, sortOrder, value, propertyData);
            return AddProperty(prop);
        }

        /// <summary>
        /// Goes through SetValue, so value becomes RawValue exactly as given and only its text form
        /// goes into Value: Set("port", "81") on an Integer leaves RawValue as the string "81" and
        /// Value as "81". An unknown name throws ArgumentOutOfRangeException instead of adding a
        /// property.
        /// </summary>
        public void Set(string name, object value)
        {
            var prop = this.FirstOrDefault(p => p.Name == name);
            if (prop != null)
                prop.SetValue(value);
            else
                throw new ArgumentOutOfRangeException($"SettingsList contains no property named '{name}'");
        }

        /// <summary>
        /// Reading a password returns a new nameless String-typed property holding "&lt;hidden&gt;"
        /// through the implicit string conversion, never the real one; a missing name gives null.
        /// Assigning hands only the assigned property's Value text to Set, so a plain string can be
        /// assigned directly.
        /// </summary>
        public SettingsProperty this[string name]
        {
            get
            {
                var prop = this.FirstOrDefault(p => p.Name == name);
                if (prop != null && prop.IsPassword)
                    return "<hidden>";
                return prop;
            }
            set { this.Set(name, value?.Value); }
        }

        /// <summary>
        /// Missing names and text that isn't a whole number within long range give 0, because
        /// TryParse leaves its output at 0 on failure.
        /// </summary>
        public Int64 GetInt(string name)
        {
            Int64 value = 0;
            var prop = this.FirstOrDefault(p => p.Name == name);
            if (prop != null)
                Int64.TryParse(prop.Value, out value);
            return value;
        }
        /// <summary>
        /// Accepts "true" or "false" in any letter case, then falls back to whole numbers where any
        /// non-zero value is true: "True" gives true, "0" false, "5" true and "yes" false.
        /// </summary>
        public bool GetBool(string name)
        {
            bool value = false;
            var prop = this.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                if (!bool.TryParse(prop.Value, out value))
                {
                    int intval = 0;
                    if (int.TryParse(prop.Value, out intval))
                        value = (intval != 0);
                }
            }
            return value;
        }

        /// <summary>
        /// Parses with the current culture; failed parsing or a missing name gives 0.0.
        /// </summary>
        public double GetDouble(string name)
        {
            double value = 0.0;
            var prop = this.FirstOrDefault(p => p.Name == name);
            if (prop != null)
                double.TryParse(prop.Value, out value);
            return value;
        }

        /// <summary>
        /// Password values come back as the "&lt;hidden&gt;" placeholder; GetPasswordString returns
        /// the stored text. A missing name gives null.
        /// </summary>
        public string GetString(string name)
        {
            string value = null;
            var prop = this.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                if (prop.IsPassword)
                    value = SettingsProperty.PasswordPlaceholder;
                else
                    value = prop.Value;
            }
            return value;
        }

        [Scripting.SSharp.Runtime.Promote(false)]
        public string GetPasswordString(string name)
        {
            string value = null;
            var prop = this.FirstOrDefault(p => p.Name == name);
            if (prop != null)
                value = prop.Value;
            return value;
        }

        /// <summary>
        /// Maps the stored member name back to a boxed enum value. It returns null when the name is
        /// missing, EnumType is empty, the enum type isn't in any loaded assembly, or the text
        /// isn't a member name.
        /// </summary>
        public object GetEnum(string name)
        {
            var prop = this.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                return prop.GetEnumValue(prop.Value);
            }
            return null;
        }

        /// <summary>
        /// Each case where GetEnum would give null gives default(T) instead; otherwise the value is
        /// unboxed to T, which throws InvalidCastException when T can't be unboxed from that enum
        /// value.
        /// </summary>
        public T GetEnum<T>(string name)
        {
            var prop = this.FirstOrDefault(p => p.Name == name);
            if (prop != null)
            {
                object value = prop.GetEnumValue(prop.Value);
                if (value != null)
                    return (T)value;
            }
            return default(T);
        }
    }

    /// <summary>
    /// Holds one setting, where Value is the serialized text and RawValue its typed form. Only the
    /// XmlElement members are serialized; RawValue is rebuilt from Value on demand, and EnumValue,
    /// IsPassword, IsPreserved, Data and ParentSettings are not stored.
    /// </summary>
    [XmlRoot]
    public class SettingsProperty : INotifyPropertyChanged, IEquatable<SettingsProperty>
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [XmlElement]
        public string Name
        {
            get { return _Name; }
            set
            {
                // Each setter returns early on an equal value, so PropertyChanged fires only on a
                // real change.
                if (string.Equals(_Name, value)) return;
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        [XmlElement]
        public string Category
        {
            get { return _Category; }
            set
            {
                if (string.Equals(_Category, value)) return;
                _Category = value;
                OnPropertyChanged("Category");
            }
        }

        [XmlElement]
        public int SortOrder
        {
            get { return _SortOrder; }
            set
            {
                if (_SortOrder == value) return;
                _SortOrder = value;
                OnPropertyChanged("SortOrder");
            }
        }

        [XmlElement]
        public string Placeholder
        {
            get { return _Placeholder; }
            set
            {
                if (string.Equals(_Placeholder, value)) return;
                _Placeholder = value;
                OnPropertyChanged("Placeholder");
            }
        }

        [XmlElement]
        public string Label
        {
            get { return _Label; }
            set
            {
                if (string.Equals(_Label, value)) return;
                _Label = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// Setting the text notifies EnumValue and RawValue too, since both derive from it, and
        /// then converts the text into RawValue according to Type. The notifications go out before
        /// that conversion, so a handler that reads RawValue during them sees the previous typed
        /// value. IsSettingValue stops RawValue's setter from writing the text back. For an
        /// Integer, setting "7" stores "7" here and the long 7 in RawValue, and ValueChanged fires.
        /// </summary>
        [XmlElement]
        public string Value
        {
            get { return _Value; }
            set
            {
                if (string.Equals(_Value, value)) return;
                _Value = value;
                OnPropertyChanged("EnumValue");
                OnPropertyChanged("RawValue");
                OnPropertyChanged("Value");
                if (!IsSettingValue)
                {
                    IsSettingValue = true;
                    this.RawValue = SettingType.FromString(this, value);
                    IsSettingValue = false;
                }
            }
        }

        /// <summary>
        /// Reading looks the stored name up in the enum; writing stores value.ToString(), so value
        /// must not be null and its text should be a member name, e.g. assigning member B stores
        /// "B".
        /// </summary>
        [XmlIgnore]
        public object EnumValue
        {
            get { return this.GetEnumValue(this.Value); }
            set
            {
                if (object.Equals(this.EnumValue, value)) return;
                this.Value = value.ToString();
                OnPropertyChanged("EnumValue");
            }
        }

        /// <summary>
        /// IsPassword is computed from Type, so it is notified as well; changing Type does not
        /// reconvert the existing Value.
        /// </summary>
        [XmlElement]
        public string Type
        {
            get { return _Type; }
            set
            {
                if (string.Equals(_Type, value)) return;
                _Type = value;
                OnPropertyChanged("IsPassword");
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// EnumValue depends on this type name, so it is notified too.
        /// </summary>
        [XmlElement]
        public string EnumType
        {
            get { return _EnumType; }
            set
            {
                if (string.Equals(_EnumType, value)) return;
                _EnumType = value;
                OnPropertyChanged("EnumValue");
                OnPropertyChanged("EnumType");
            }
        }

        [XmlIgnore]
        public object RawValue
        {
            // When nothing is cached but text exists, the text is converted and cached without
            // raising any event.
            get
            {
                if (_RawValue == null && !String.IsNullOrEmpty(this.Value))
                {
                    _RawValue = SettingType.FromString(this, this.Value);
                }
                return _RawValue;
            }
            set
            {
                // != on object compares references, so a newly boxed number always counts as a
                // change. The object is stored as given, its text form goes to Value unless
                // Value's setter started this, and ValueChanged then receives the new typed value.
                if (_RawValue != value)
                {
                    _RawValue = value;
                    OnPropertyChanged("RawValue");
                    if (!IsSettingValue)
                    {
                        IsSettingValue = true;
                        this.Value = SettingType.ToString(this, value);
                        IsSettingValue = false;
                    }

                    if (ValueChanged != null)
                        ValueChanged(this, _RawValue);
                }
            }
        }

        [XmlIgnore]
        public bool IsPassword
        {
            // Type must be non-null here, since Equals is called on it; the match ignores case.
            get { return Type.Equals(SettingType.Password, StringComparison.InvariantCultureIgnoreCase); }
        }

        [XmlIgnore]
        public bool IsPreserved
        {
            get { return _IsPreserved; }
            set
            {
                if (_IsPreserved == value) return;
                _IsPreserved = value;
                OnPropertyChanged("IsPreserved");
            }
        }

        [XmlIgnore]
        public SettingsPropertyData Data
        {
            get { return _Data; }
            set
            {
                if (object.Equals(_Data, value)) return;
                _Data = value;
                OnPropertyChanged("Data");
            }
        }

        [XmlIgnore]
        public Valrotia.Historian.HistorianSettings ParentSettings
        {
            get { return _ParentSettings; }
            set
            {
                if (object.Equals(_ParentSettings, value)) return;
                _ParentSettings = value;
                OnPropertyChanged("ParentSettings");
            }
        }

        /// <summary>
        /// Raised from RawValue's setter, so changes made through Value, RawValue or SetValue all
        /// reach it.
        /// </summary>
        public event EventHandler<object> ValueChanged;

        /// <summary>
        /// The same text that the string indexer returns for passwords.
        /// </summary>
        public const string PasswordPlaceholder = "<hidden>";
        private string _Name;
        private string _Category;
        private int _SortOrder;
        private string _Placeholder;
        private string _Label;
        private string _Value;
        /// <summary>
        /// True while Value and RawValue are updating each other, so that the two setters don't
        /// call back into one another.
        /// </summary>
        private bool IsSettingValue;
        private string _Type;
        private string _EnumType;
        private object _RawValue;
        private bool _IsPreserved;
        private SettingsPropertyData _Data;
        /// <summary>
        /// Name-to-value map built by GetEnumValues on its first successful lookup and reused
        /// afterwards.
        /// </summary>
        private Dictionary<string, object> EnumValues;
        private Valrotia.Historian.HistorianSettings _ParentSettings;

        /// <summary>
        /// Parameterless, as XmlSerializer requires; every field starts unset, including Type, so
        /// Type must be set before any value.
        /// </summary>
        public SettingsProperty()
        {
        }


        /// <summary>
        /// Type and EnumType are assigned before SetValue because the to-text converter is chosen
        /// by Type, and the Enum converter looks the value up in the enum named by EnumType. With a
        /// non-null value, an unregistered Type makes SetValue throw ArgumentException, and a null
        /// Type makes it throw ArgumentNullException.
        /// </summary>
        public SettingsProperty(string name, string placeholder, string label, string type, string enumType, string category, int sortOrder, object value, SettingsPropertyData propData = null)
        {
            this.Name = name;
            this.Placeholder = placeholder;
            this.Label = label;
            this.Type = type;
            this.Category = category;
            this.SortOrder = sortOrder;
            this.EnumType = enumType;
            this.Data = propData;
            this.SetValue(value);
        }

        /// <summary>
        /// Stores the enum type's FullName, which GetEnumValues later searches for in the loaded
        /// assemblies; enumType must not be null.
        /// </summary>
        public SettingsProperty(string name, string placeholder, string label, string type, Type enumType, string category, int sortOrder, object value, SettingsPropertyData propData = null)
            : this(name, placeholder, label, type, enumType.FullName, category, sortOrder, value, propData)
        {
        }

        public SettingsProperty Copy()
        {
            SettingsProperty other = new SettingsProperty();
            other.CopyFrom(this);
            return other;
        }

        /// <summary>
        /// Type and EnumType are copied before Value so that Value's setter converts the text with
        /// the source's type. Data is assigned by reference, so both properties share one data
        /// object. Events, IsPreserved and ParentSettings are not copied.
        /// </summary>
        public void CopyFrom(SettingsProperty other)
        {
            this.Name = other.Name;
            this.Placeholder = other.Placeholder;
            this.Label = other.Label;
            this.Type = other.Type;
            this.Category = other.Category;
            this.SortOrder = other.SortOrder;
            this.EnumType = other.EnumType;
            this.Value = other.Value;
            this.Data = other.Data;
        }

        public bool Equals(SettingsProperty other)
        {
            // Compares every serialized field plus Data with ==; other must not be null.
            return this.Name == other.Name
                && this.Placeholder == other.Placeholder
                && this.Label == other.Label
                && this.Type == other.Type
                && this.Category == other.Category
                && this.SortOrder == other.SortOrder
                && this.EnumType == other.EnumType
                && this.Value == other.Value
                && this.Data == other.Data
                ;
        }

        /// <summary>
        /// Integer settings hold longs, so text beyond the int range, such as "3000000000", fails
        /// to parse and yields 0, as does any non-numeric text.
        /// </summary>
        public static explicit operator int(SettingsProperty prop)
        {
            int value = 0;
            int.TryParse(prop.Value, out value);
            return value;
        }

        public static explicit operator double(SettingsProperty prop)
        {
            double value = 0;
            double.TryParse(prop.Value, out value);
            return value;
        }
        /// <summary>
        /// Unlike GetBool, numeric text is not accepted, so "1" yields false; Value must not be
        /// null.
        /// </summary>
        public static explicit operator bool(SettingsProperty prop)
        {
            bool value = false;
            if (!bool.TryParse(prop.Value, out value))
            {
                if (prop.Value.ToLowerInvariant() == "true")
                    value = true;
            }
            return value;
        }

        /// <summary>
        /// Boolean values are lowercased, e.g. "True" becomes "true"; other types return Value
        /// unchanged.
        /// </summary>
        public static explicit operator string(SettingsProperty prop)
        {
            string value = prop.Value;
            if (prop.Type == SettingType.Boolean)
                value = value.ToLowerInvariant();
            return value;
        }

        /// <summary>
        /// Searches every loaded assembly for the full type name in EnumType and builds a
        /// name-to-value map. Enum.GetNames and Enum.GetValues are both ordered by underlying
        /// value, so index i pairs each name with its own value: for Low = 0 and High = 1 the map
        /// is {"Low": Low, "High": High}. If no assembly has the type, null is returned and the
        /// search runs again on the next call. EnumType must be non-empty.
        /// </summary>
        public Dictionary<string, object> GetEnumValues()
        {
            if (EnumValues == null)
            {
                Type enumType = null;

                System.Reflection.Assembly[] allDefinedTypes = AppDomain.CurrentDomain.GetAssemblies().ToArray();

                foreach (var assembly in allDefinedTypes)
                {
                    // GetType returns null when this assembly lacks the type, and the first
                    // assembly that has it is used.
                    enumType = assembly.GetType(EnumType);
                    if (enumType != null)
                        break;
                }

                if (enumType != null)
                {
                    EnumValues = new Dictionary<string, object>();
                    var names = Enum.GetNames(enumType);
                    var values = Enum.GetValues(enumType);
                    for (int i = 0; i < names.Length; i++)
                    {
                        EnumValues.Add((names.GetValue(i) as string), values.GetValue(i));
                    }
                }
            }
            return EnumValues;
        }

        public object GetEnumValue()
        {
            return GetEnumValue(this.Value);
        }

        /// <summary>
        /// Returns null for empty text, an empty EnumType, an enum type that can't be found, or a
        /// name that isn't a member. Names match case-sensitively, so "high" doesn't find High.
        /// </summary>
        public object GetEnumValue(string name)
        {
            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(EnumType))
            {
                var values = GetEnumValues();
                if (values != null)
                {
                    if (values.ContainsKey(name))
                        return values[name];
                }
            }
            return null;
        }

        /// <summary>
        /// Reverse lookup by value equality; when nothing matches, the default pair's null Key is
        /// returned. The enum type must be resolvable.
        /// </summary>
        public object GetEnumName(object value)
        {
            var values = GetEnumValues();
            var kvp = values.FirstOrDefault(x => object.Equals(x.Value, value));
            var name = kvp.Key;
            return name;
        }
        /// <summary>
        /// The object becomes the typed value, and the text that the Type's converter produces from
        /// it becomes Value.
        /// </summary>
        public void SetValue(object value)
        {
            this.RawValue = value;
        }

        /// <summary>
        /// Gives the same result as the explicit string conversion.
        /// </summary>
        public string GetValue()
        {
            string value = Value;
            if (Type == SettingType.Boolean)
                value = value.ToLowerInvariant();
            return value;
        }

        /// <summary>
        /// Type is set first so that SetValue finds the String converter. The result has no Name;
        /// the string indexer uses it both to return the password placeholder and to accept plain
        /// strings on assignment.
        /// </summary>
        public static implicit operator SettingsProperty(string value)
        {
            SettingsProperty prop = new SettingsProperty();
            prop.Type = SettingType.String;
            prop.SetValue(value);
            return prop;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a listener removed on another thread
            // between the check and the call can't turn it null.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The constants are the texts that SettingsProperty.Type holds, so a Type only matches a
    /// converter when its text equals one of them exactly.
    /// </summary>
    public static class SettingType
    {
        public const string String = "String";
        public const string Integer = "Integer";
        public const string Real = "Real";
        public const string Boolean = "Boolean";
        public const string Enum = "Enum";
        public const string Folder = "Folder";
        public const string File = "File";
        public const string Password = "Password";
        public const string Identifier = "Identifier";
        public const string Editor = "EditorDocument";

        /// <summary>
        /// Public and shared by every property; Add fills only empty slots, so the first converter
        /// registered for a name is kept.
        /// </summary>
        public static Dictionary<string, Func<SettingsProperty, object, string>> ToStringConverter = new Dictionary<string, Func<SettingsProperty, object, string>>();
        public static Dictionary<string, Func<SettingsProperty, string, object>> FromStringConverter = new Dictionary<string, Func<SettingsProperty, string, object>>();

        /// <summary>
        /// The static constructor runs before any static member is used, Add included, so these
        /// built-ins are in place first and later Add calls can't replace them. Types given no
        /// from-text converter here, namely String, Identifier, File, Folder, Password and
        /// EditorDocument, keep the text itself as their typed value.
        /// </summary>
        static SettingType()
        {
            Add(SettingType.String, (prop, value) => value == null ? null : value.ToString());
            Add(SettingType.Identifier, (prop, value) => value == null ? null : value.ToString());
            Add(SettingType.File, (prop, value) => value == null ? null : value.ToString());
            Add(SettingType.Folder, (prop, value) => value == null ? null : value.ToString());
            Add(SettingType.Password, (prop, value) => value == null ? null : value.ToString());
            Add(SettingType.Real, (prop, value) => value == null ? null : value.ToString(), (prop, value) => ParseDouble(value));
            Add(SettingType.Integer, (prop, value) => value == null ? null : value.ToString(), (prop, value) => ParseInt64(value));
            // Booleans are written in lowercase: true gives "True", which becomes "true".
            Add(SettingType.Boolean, (prop, value) => value == null ? null : value.ToString()?.ToLowerInvariant(), (prop, value) => ParseBool(value));
            // Both directions go through member names. Writing member B takes its text "B", looks
            // it up and stores "B"; text that isn't a member name, such as "1" from the number 1,
            // becomes null. Reading "B" gives the boxed member.
            Add(SettingType.Enum, (prop, value) => prop.GetEnumValue((value != null) ? value.ToString() : null)?.ToString(), (prop, value) => prop.GetEnumValue(value));
            Add(SettingType.Editor, (prop, value) => value == null ? null : value.ToString());
        }

        /// <summary>
        /// Each parser yields 0 or false on failure, since TryParse sets its output to the default
        /// when parsing fails.
        /// </summary>
        private static double ParseDouble(string value)
        {
            double val = 0;
            double.TryParse(value, out val);
            return val;
        }
        private static long ParseInt64(string value)
        {
            long val = 0;
            long.TryParse(value, out val);
            return val;
        }

        /// <summary>
        /// Only "true" or "false" in any letter case are accepted, so "1" reads as false here,
        /// unlike in SettingsList.GetBool.
        /// </summary>
        private static bool ParseBool(string value)
        {
            bool val = false;
            bool.TryParse(value, out val);
            return val;
        }

        /// <summary>
        /// Throws ArgumentException when no converter is registered for prop.Type; a null Type
        /// throws ArgumentNullException from the dictionary lookup instead.
        /// </summary>
        public static string ToString(SettingsProperty prop, object value)
        {
            string val = null;
            if (ToStringConverter.ContainsKey(prop.Type))
            {
                val = ToStringConverter[prop.Type](prop, value);
            }
            else
            {
                throw new ArgumentException(string.Format("Unrecognized property type: {0} and value: {1}", prop.Type, value));
            }
            return val;
        }

        /// <summary>
        /// An unknown or null Type is not rejected: the text itself is returned as the typed value.
        /// </summary>
        public static object FromString(SettingsProperty prop, string value)
        {
            object val = null;
            if (prop.Type != null && FromStringConverter.ContainsKey(prop.Type))
            {
                val = FromStringConverter[prop.Type](prop, value);
            }
            else
            {
                val = value;
            }
            return val;
        }

        /// <summary>
        /// Registers each converter only when none exists yet for typeName and ignores later ones
        /// silently; a null fromStringConverter leaves that type's text as its typed value.
        /// </summary>
        public static void Add(string typeName, Func<SettingsProperty, object, string> toStringConverter, Func<SettingsProperty, string, object> fromStringConverter = null)
        {
            if (!ToStringConverter.ContainsKey(typeName))
            {
                ToStringConverter.Add(typeName, toStringConverter);
            }
            if (fromStringConverter != null && !FromStringConverter.ContainsKey(typeName))
            {
                FromStringConverter.Add(typeName, fromStringConverter);
            }
        }
    }

    /// <summary>
    /// Empty base for extra per-setting data attached through SettingsProperty.Data.
    /// </summary>
    public class SettingsPropertyData
    {
        public SettingsPropertyData()
        {
        }
    }

    public class FilePropertyData : SettingsPropertyData
    {
        /// <summary>
        /// The filter text given to AddFile.
        /// </summary>
        public string Filter { get; set; }
        public FilePropertyData(string filter)
        {
            Filter = filter;
        }
    }

    public class AspPropertyData : SettingsPropertyData
    {
        public Valrotia.Wpf.ScriptDocItem DocItems { get; set; }
        public string TemplateFolderName { get; set; }
        public string MultiplePointsPropertyName { get; set; }
        public ThreadClass OwnerThread { get; set; }
        public Valrotia.Historian.HistorianSettings Settings { get; set; }
        public List<ScriptVariable> Variables { get; set; }

        public AspPropertyData(Valrotia.Wpf.ScriptDocItem docRoot, string templateFolderName, string multiplePointsPropertyName = null)
        {
            DocItems = docRoot;
            TemplateFolderName = templateFolderName;
            this.MultiplePointsPropertyName = multiplePointsPropertyName;
        }

        /// <summary>
        /// Chains to the three-argument constructor, then records the owning thread object.
        /// </summary>
        public AspPropertyData(Valrotia.Wpf.ScriptDocItem docRoot, string templateFolderName, string multiplePointsPropertyName, ThreadClass ownerThread)
            : this(docRoot, templateFolderName, multiplePointsPropertyName)
        {
            OwnerThread = ownerThread;
        }
    }
}
