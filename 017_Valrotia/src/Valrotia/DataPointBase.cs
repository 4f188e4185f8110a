/*
 * Represents one node of a dotted, domain-qualified name hierarchy, together with its latest
 * value, quality, confidence, security, lock state, timestamp and flags. Init splits a full name
 * into its domain, short, base and parent parts. Reparent maintains the parent link and the
 * parent's Children dictionary, which is keyed by full name. RunOnChange and Reparent notify the
 * point's own listeners and, when m_Model is set, the owning model. Static helpers convert loose
 * values to text and numbers, convert between Unix seconds and OLE Automation dates, and build or
 * recognise anchored name patterns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Valrotia
{
    // Every object in the name hierarchy derives from DataPointBase
    public partial class DataPointBase : MarshalByRefObject, INotifyPropertyChanged
    {
        protected string m_name;		// complete name of point
        protected string m_basename;	// last element in name (fails membership test if base too long)
        protected string m_parentname;	// last element in parent
        protected string m_shortname;	// full name, but remove own domain name
        protected object m_value;		// most recent value of point
        protected int m_confidence;		// confidence of point value
        protected PointQuality m_quality;	// quality field
        protected int m_locked;				// is point locked
        protected int m_security;			// security of point
        protected double m_timestamp;		// timestamp (if any)
        protected int m_flags;				// miscellaneous flags
        protected bool m_IsValid;
        Valrotia.DataPointBase m_parent;
        protected String m_domainname;		// only for real point
        /// <summary>
        /// When set, RunOnChange and Reparent forward their notifications to this model; while it
        /// is null, only the point's own OnChanged listeners hear about changes.
        /// </summary>
        public DataModelBase m_Model;
        public Dictionary<string, DataPointBase> Children
        {
            get { return m_children; }
            private set { m_children = value; }
        }
        /// <summary>
        /// The children for binding; null when there are none.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DataPointBase> BindableChildren
        {
            // Null only before the first child is added; once every child has been removed the
            // dictionary stays, so this returns an empty collection. Each read builds a new
            // collection.
            get { return m_children == null ? null : new System.Collections.ObjectModel.ObservableCollection<DataPointBase>(m_children.Values); }
        }
        Dictionary<string, DataPointBase> m_children;
        public delegate void OnChangeDelegate(DataPointBase point, PointVQT previous, ChangeFlags flags);
        public delegate void PointListenerStateDelegate(DataPointBase point, bool listening);
        public event OnChangeDelegate OnChanged
        {
            add { m_onChanged += value; }
            remove { m_onChanged -= value; }
        }
        OnChangeDelegate m_onChanged;
        public event PointListenerStateDelegate OnListenerStateChanged
        {
            add { m_onListenerStateChanged += value; }
            remove { m_onListenerStateChanged -= value; }
        }
        PointListenerStateDelegate m_onListenerStateChanged;
        /// <summary>
        /// Raised by OnPropertyChanged, which derived points call when one of their own
        /// properties changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public string VariantTypeName;
        /// <summary>
        /// Days between the OLE Automation epoch and the Unix epoch, used with SECS_PER_DAY by the
        /// time conversions below.
        /// </summary>
        public const double DAYS_TO_UNIX_TIME = 25569; // from http://msdn.microsoft.com/en-us/library/system.datetime.minvalue.aspx
        public const double SECS_PER_DAY = 86400;
        DataDomain m_domain;
        public DataPointBase Parent
        {
            get { return m_parent; }
            private set { m_parent = value; }
        }
        public bool IsAssembly { get { return (m_flags & (int)PointFlags.DH_ITEM_ASSEMBLY) != 0; } }
        public bool IsAttribute { get { return (m_flags & (int)PointFlags.DH_ITEM_ATTRIBUTE) != 0; } }
        public bool IsProperty { get { return (m_flags & (int)PointFlags.DH_ITEM_PROPERTY) != 0; } }
        /// <summary>
        /// Checks the count as well, since the dictionary is kept, empty, after its last child is
        /// removed.
        /// </summary>
        public bool IsBranch { get { return m_children != null && m_children.Count > 0; } }
        public bool IsValid { get { return m_IsValid; } set { m_IsValid = value; } }
        protected DataPointBase()
        {
        }

        public DataPointBase(string sname)
        {
            Init(sname);
        }
		/// <summary>
		/// Splits at the first colon only. For example "plant:area.tank.level" gives domain
		/// "plant", short name "area.tank.level", base "level" and parent "tank". "plant:level"
		/// takes the domain "plant" as its parent, and a name with no colon has domain "" and keeps
		/// the whole name as its short name. A null name throws, and every successful call marks
		/// the point valid.
		/// </summary>
		public void Init(string sname)
		{
            m_name = sname;
            int colon = sname.IndexOf(':');
            m_domainname = colon < 0 ? "" : sname.Substring(0, colon);
            m_shortname = sname.Substring(colon + 1);
            string[] elements = m_shortname.Split('.');
            m_basename = elements[elements.Length - 1];
            m_parentname = elements.Length > 1 ? elements[elements.Length - 2] : m_domainname;
            m_IsValid = true;
		}

        public void RunOnChange(PointVQT previous, ChangeFlags flags)
        {
            // The point's own listeners run first; the model then hears about the change, but only
            // for DataPoint instances with a model set.
            m_onChanged?.Invoke(this, previous, flags);
            if (m_Model != null && this is DataPoint) {
                m_Model.FireOnPointChange((DataPoint)this, previous, flags);
            }
        }

		public DataPointBase(string sname, PointType itype, string svalue, int iconf, 
						PointQuality iquality, int isecurity, 
						int ilocked, double timestamp, int flags)
		{
            Init(sname);
            // The parse result is ignored, so text that does not fit itype leaves the value null.
            setValueFromString(svalue, itype);
            setInfo(iconf, iquality, isecurity, ilocked, timestamp, flags);
		}

        
        public virtual void clear()
        {
            // Clears the value and the info, including the flags, so IsAssembly, IsAttribute and
            // IsProperty become false and Quality becomes BAD; names, parent, children and IsValid
            // are kept.
            m_value = null;
            setInfo(0, PointQuality.BAD, 0, 0, 0, 0);
        }

        /// <summary>
        /// Copies the names, the value and the info but not parent, children, domain, model,
        /// validity or listeners, so the target stays where it is in the hierarchy.
        /// </summary>
        public virtual void copy(DataPointBase src)
        {
            m_name = src.m_name;
            m_basename = src.m_basename;
            m_parentname = src.m_parentname;
            m_shortname = src.m_shortname;
            m_domainname = src.m_domainname;
            m_value = src.m_value;
            setInfo(src);
        }

        public void setInfo(int iconf, PointQuality iquality, 
                            int isecurity, int ilocked, 
                            double timestamp, int flags)
        {
            m_confidence = iconf;
            m_quality = iquality;
            m_security = isecurity;
            m_locked = ilocked;
            m_timestamp = timestamp;
            m_flags = flags;
        }

        public void setInfo(DataPointBase point)
        {
            setInfo(point.m_confidence, point.m_quality, point.m_security, point.m_locked, point.m_timestamp, point.m_flags);
        }

        /// <summary>
        /// Reattaching to the current parent returns early with no event. Otherwise the point
        /// leaves the old parent's Children and joins the new one. The model then hears of the move
        /// with the old parent, also on first attachment (old parent null) and on detaching (parent
        /// null).
        /// </summary>
        public void Reparent(DataPointBase parent)
        {
            DataPointBase oldparent = m_parent;
            if (oldparent == parent) {
                return;
            }
            if (oldparent != null) {
                oldparent.RemoveChild(this);
            }
            m_parent = parent;
            if (parent != null) {
                parent.AddChild(this);
            }
            if (m_Model != null) {
                m_Model.FireOnHierarchyChange(this, oldparent);
            }
        }

        void AddChild(DataPointBase d)
        {
            if (m_children == null) {
                m_children = new Dictionary<string, DataPointBase>();
            }
            // Keyed by full name, so a second child with the same name replaces the first.
            m_children[d.m_name] = d;
        }

        void RemoveChild(DataPointBase d)
        {
            if (m_children != null) {
                // Removes whatever entry sits under this name, even if another point has since
                // replaced this one there.
                m_children.Remove(d.m_name);
            }
        }

        public string getStringValue()
        {
            return StringValueOf(m_value);
        }
        
        public double getDoubleValue()
        {
            return DoubleValueOf(m_value);
        }

        public int getIntValue()
        {
            return IntValueOf(m_value);
        }

        /// <summary>
        /// A value as text, number or whole number, as a point reads it; what does not convert
        /// reads as "" or 0.
        /// </summary>
        public static string StringValueOf(object value)
        {
            // Invariant culture keeps the output independent of the machine, so 1.5 reads "1.5"
            // rather than "1,5".
            return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static double DoubleValueOf(object value)
        {
            double result;
            // Strings are parsed with invariant Float rules, so "1e3" gives 1000 and "abc" gives
            // 0. Other values go through Convert, where null gives 0 and a type that cannot
            // convert gives 0 through the catch.
            if (value is string) {
                return Double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
            }
            try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); } catch { return 0; }
        }

        public static int IntValueOf(object value)
        {
            // Strings go through DoubleValueOf first, so "2.7" reads as 3. Convert.ToInt32 rounds
            // halves to even ("2.5" gives 2, "3.5" gives 4), and a value outside the int range,
            // such as 1e10, overflows and reads as 0.
            try { return Convert.ToInt32(value is string ? DoubleValueOf(value) : value, CultureInfo.InvariantCulture); } catch { return 0; }
        }
        
        /* return true if field typed from value */
        public bool setValueFromString(String value, PointType type)
        {
            // Returns false and leaves the current value unchanged when the text does not parse or
            // the type is not INT32, REAL or STRING.
            switch (type)
            {
                case PointType.INT32:
                    int ivalue;
                    // Integer style allows surrounding white space and a leading sign but no
                    // decimal point or exponent, so "12" gives 12 and "12.0" fails.
                    if (!Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out ivalue)) {
                        return false;
                    }
                    m_value = ivalue;
                    return true;
                case PointType.REAL:
                    double dvalue;
                    if (!Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out dvalue)) {
                        return false;
                    }
                    m_value = dvalue;
                    return true;
                case PointType.STRING:
                    // Stored as given, so a null string leaves the point with no value.
                    m_value = value;
                    return true;
            }
            return false;
        }

        public void setValueFromString(String value)
        {
            // Tries the narrowest type first: "42" becomes an int; "4.2", "1e3" and "99999999999"
            // (too large for int) become doubles; anything else is kept as text.
            if (!setValueFromString(value, PointType.INT32) && !setValueFromString(value, PointType.REAL)) {
                setValueFromString(value, PointType.STRING);
            }
        }

        // convert unix time (secs since 1/1/1970) to windows time (secs since 1/1/1900)
        public static double UnixTimeToWindowsTime(double secs)
        {
            // Returns days, not seconds: 86400 Unix seconds gives 1 + 25569 = 25570.
            return secs / SECS_PER_DAY + DAYS_TO_UNIX_TIME;
        }

        // convert unix time to windows double date
        public static double UnixTimeToWindowsTime(int secs, int nsecs)
        {
            // nsecs / 1e9 is floating-point division, so (0, 500000000) adds half a second before
            // the conversion.
            return UnixTimeToWindowsTime(secs + nsecs / 1e9);
        }

        // convert windows time to unix time
        public static double WindowsTimeToUnixTime(double wdate)
        {
            // Inverse of the conversion above: 25570 gives (25570 - 25569) * 86400 = 86400
            // seconds.
            return (wdate - DAYS_TO_UNIX_TIME) * SECS_PER_DAY;
        }

        // convert windows time to unix time (from 2 fields)
        public static int WindowsTimeToUnixTime(int[] secs_nsecs, double wdate)
        {
            double unix = WindowsTimeToUnixTime(wdate);
            // secs_nsecs needs at least two elements. Floor keeps the nanoseconds non-negative for
            // times before the Unix epoch: -1.25 seconds gives -2 seconds and 750000000
            // nanoseconds.
            secs_nsecs[0] = (int)Math.Floor(unix);
            secs_nsecs[1] = (int)Math.Round((unix - secs_nsecs[0]) * 1e9);
            return secs_nsecs[0];
        }

        // set point timestamp from windows double date
        public void setTimeStamp(double windowstime)
        {
            m_timestamp = windowstime;
        }

        // set timestamp from windows date time
        public void setTimeStamp(DateTime datetime)
        {
            // ToUniversalTime shifts Local and Unspecified values from local time and leaves Utc
            // values as they are, so the stored timestamp is a UTC OLE Automation date.
            m_timestamp = datetime.ToUniversalTime().ToOADate();
        }

        public void setTimeStamp()
        {
            setTimeStamp(DateTime.UtcNow);
        }

        public String getQualityString()
        {
            switch (m_quality)
            {
                case PointQuality.GOOD: return "Good";
                case PointQuality.BAD: return "Bad";
                case PointQuality.UNCERTAIN: return "Uncertain";
                case PointQuality.CONFIG_ERROR: return "Config Error";
                case PointQuality.NOT_CONNECTED: return "Not Connected";
                case PointQuality.DEVICE_FAILURE: return "Device Failure";
                case PointQuality.SENSOR_FAILURE: return "Sensor Failure";
                case PointQuality.LAST_KNOWN: return "Last Known";
                case PointQuality.COMM_FAILURE: return "Comm Failure";
                case PointQuality.OUT_OF_SERVICE: return "Out Of Service";
                case PointQuality.LAST_USABLE: return "Last Usable";
                case PointQuality.SENSOR_CAL: return "Sensor Cal";
                case PointQuality.EGU_EXCEEDED: return "EGU Exceeded";
                case PointQuality.SUB_NORMAL: return "Sub Normal";
                case PointQuality.LOCAL_OVERRIDE: return "Local Override";
                case PointQuality.INITIALIZING: return "Initializing";
            }
            // Any value not named above, including one with extra bits set, prints as hex with at
            // least two digits.
            return "0x" + ((int)m_quality).ToString("X2");
        }

        public String getDateString()
        {
            // Formats the stored date without any time zone conversion; FromOADate throws
            // ArgumentException for values outside its valid range.
            return DateTime.FromOADate(m_timestamp).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        // given a qualified name, return the unqualified one
        public static String unqualifyName(String pointname)
        {
            // IndexOf gives -1 when there is no colon, so the whole name is returned; only the
            // first colon counts, so "a:b:c" gives "b:c".
            return pointname.Substring(pointname.IndexOf(':') + 1);
        }

        // given a qualified name, return the unqualified one and its domain ("" when none)
        public static String unqualifyName(String pointname, out String domainname)
        {
            int colon = pointname.IndexOf(':');
            domainname = colon < 0 ? "" : pointname.Substring(0, colon);
            return pointname.Substring(colon + 1);
        }

        // a pattern is a regular expression anchored at both ends ("^...$"), standing for every
        // name it matches
        public static bool NameIsPattern(String name)
        {
            return name != null && name.StartsWith("^") && name.EndsWith("$");
        }

        // anchor a regular expression at both ends, unless it already is
        public static String MakePattern(String pattern)
        {
            // Only missing anchors are added: "abc" and "^abc" both become "^abc$".
            return (pattern.StartsWith("^") ? "" : "^") + pattern + (pattern.EndsWith("$") ? "" : "$");
        }

        // the regular expression of a pattern without its anchors
        public static String TrimPattern(String pattern)
        {
            // Strips the anchors only when both are present, so "^abc" is returned unchanged.
            return NameIsPattern(pattern) ? pattern.Substring(1, pattern.Length - 2) : pattern;
        }

        // a pattern for every point of one domain ("^domain:.*$")
        public static bool NameIsDomainPattern(String name, out String domainname)
        {
            string body = TrimPattern(name);
            // Requires the only colon to be the one before ".*". "^plant:.*$" gives "plant", while
            // "^a:b:.*$" fails because its first colon is elsewhere. A null name yields false
            // because NameIsPattern is checked before body is used.
            bool isDomain = NameIsPattern(name) && body.EndsWith(":.*") && body.IndexOf(':') == body.Length - 3;
            domainname = isDomain ? body.Substring(0, body.Length - 3) : null;
            return isDomain;
        }

        // qualify a name by a domain
        public static String qualifyName(String domainname, String pointname)
        {
            // A name that already has a domain is kept: ("plant", "level") gives "plant:level",
            // but ("plant", "other:level") stays "other:level".
            return pointname.IndexOf(':') >= 0 ? pointname : domainname + ":" + pointname;
        }

        public string Name
        {
            get { return m_name; }
            // Renaming re-runs Init, which also resets the derived name parts and IsValid.
            private set { Init(value); }
        }

        public string ParentName
        {
            // Setting it changes only this field; Name and the actual Parent are not updated.
            get { return m_parentname; } set { m_parentname = value; }
        }

        public string BaseName
        {
            get { return m_basename; }
            private set { m_basename = value; }
        }
        
        public int Confidence
        {
            get { return m_confidence; }
            set { m_confidence = value; }
        }

        public PointQuality Quality
        {
            get { return m_quality; }
            set { m_quality = value; }
        }

        public int Locked
        {
            get { return m_locked; }
            set { m_locked = value; }
        }

        public int Security
        {
            get { return m_security; }
            set { m_security = value; }
        }

        public double Timestamp
        {
            get { return m_timestamp; }
            set { m_timestamp = value; }
        }

        /// <summary>
        /// The timestamp as a UTC date.
        /// </summary>
        public DateTime Date
        {
            // Marks the result as UTC, matching how setTimeStamp(DateTime) stores it; a value set
            // through Timestamp or setTimeStamp(double) is marked UTC too.
            get { return DateTime.SpecifyKind(DateTime.FromOADate(m_timestamp), DateTimeKind.Utc); }
            set { setTimeStamp(value); }
        }

        public PointFlags Flags
        {
            get { return (PointFlags)m_flags; }
            set { m_flags = (int)value; }
        }

        public object Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public int IntVal
        {
            get { return getIntValue(); }
        }

        public double DblVal
        {
            get { return getDoubleValue(); }
        }

        public string StrVal
        {
            get { return getStringValue(); }
        }

        /// <summary>
        /// False until the point has received a value.
        /// </summary>
        public bool HasValue
        {
            get { return m_value != null; }
        }

        public PointType ValueType
        {
            get { return ValueTypeOf(m_value); }
        }

        /// <summary>
        /// Strings are STRING, whole numbers INT64, other numbers REAL, no value VOID.
        /// </summary>
        public static PointType ValueTypeOf(object value)
        {
            if (value == null)
                return PointType.VOID;
            if (value is string)
                return PointType.STRING;
            if (value is double || value is float || value is decimal)
                return PointType.REAL;
            // Integral type codes SByte through UInt64 map to INT64, so (byte)7 is INT64. bool,
            // char and DateTime fall outside that range and, like objects that are not
            // IConvertible, report STRING.
            return value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.UInt64 ? PointType.INT64 : PointType.STRING;
        }

        public bool IsGoodQuality
        {
            // Masks off bits outside QUALITY_MASK before comparing, so extra bits on a good
            // quality still count as good.
            get { return (m_quality & PointQuality.QUALITY_MASK) == PointQuality.GOOD; }
        }

        public string UnqualifiedName
        {
            get { return unqualifyName(m_name); }
        }

        bool m_isChecked;
        /// <summary>
        /// Whether the point is ticked in a point selection tree.
        /// </summary>
        public bool IsChecked
        {
            get { return m_isChecked; }
            // Notifies only on a real change, through OnPropertyChanged, which derived types can
            // override.
            set { if (m_isChecked != value) { m_isChecked = value; OnPropertyChanged("IsChecked"); } }
        }

        /// <summary>
        /// The tree item (a WPF ItemsControl) that holds the point's item in a point selection
        /// tree; typed dynamic so the point loads where WPF does not.
        /// </summary>
        public dynamic ParentTreeViewItem { get; set; }

        public String DomainName
        {
            get { return m_domainname; }
            set { m_domainname = value; }
        }

        public DataDomain Domain
        {
            get { return m_domain; }
            set { m_domain = value; }
        }

        public string FullName
        {
            get { return m_name; }
        }

        public string ShortName
        {
            get { return m_shortname; }
            set { m_shortname = value; }
        }
    }
}
