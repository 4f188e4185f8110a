/*
 * Holds one named DataHub point as a Silverlight DependencyObject: its value, type code, quality,
 * timestamp and flags, so controls can bind to Value, Quality, Timestamp, TimestampAsLocalTime,
 * PointName and TableData. The setValue, setValueFromString, clear and copy methods convert the
 * new value to a string, double or integer, record the matching type code and call
 * NotifyValueChanged. NotifyValueChanged passes the point to every delegate added with
 * AddDelegate, unless hold has deferred the notice until the matching release. Changing Value also
 * reparses array, XML or tabbed text into TableData. Timestamps are stored as OLE Automation day
 * numbers and mirrored as Unix seconds and nanoseconds by the Timestamp change callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml.Linq;

/*
    The DataHubPoint is a simple type that reflects the data received in a OnPointMessage.  No error checking is done.

 */


namespace Valrotia.DHSilverlightAPI
{
    /// <summary>
    /// CompareTo orders points by Name, so sorting a list of points sorts it by qualified name.
    /// </summary>
    public class DataHubPoint : DependencyObject, IVqt, IDataTable, IComparable
    {
        /// <summary>
        /// When true, both setValueFromObject overloads store the object unchanged and leave the
        /// type code as it was.
        /// </summary>
        public bool IsInternal { get; set; }

        #region Values of this DataHub Point
        private string m_name;           // name of the point
        private int m_type;              // 0: string, 1:real, 2:int64, 3:void (can have multiple)
        private int m_confidence, m_locked, m_security;    // unused values at this time
        private int m_seconds;           // seconds since Jan 1, 1970
        private int m_nanoseconds;       // nanoseconds
        private PointFlags m_flags;            // flags for this point (like read only)
        private int m_held;              // refcounter for this DataHub Point - allows multiple subscribes, but this might not be necessary

        private object m_userdata;       // value used by C# code for context
        #endregion

        /// <summary>
        /// Written only by Value_Changed and has no change callback of its own. Parsing reuses the
        /// existing TableData instance when there is one.
        /// </summary>
        public static readonly DependencyProperty TableDataProperty =
             DependencyProperty.Register("TableData", typeof(TableData), typeof(DataHubPoint), null);

        public TableData TableData
        {
            get
            {
                return (TableData)GetValue(TableDataProperty);
            }
            set
            {
                SetValue(TableDataProperty, value);
            }
        }

        /// <summary>
        /// Keys come from a running counter, not from the delegate. The same delegate can therefore
        /// be registered several times, each time with its own userdata.
        /// </summary>
        private Dictionary<int, BindingData> m_PointChangedDelegates = new Dictionary<int,BindingData>();
        
        private int m_DelegateCount = 0;

        /// <summary>
        /// True only when Value is null or the int 0, and Quality, Seconds and Nanoseconds are all
        /// 0. For example, Value 0L (a long) counts as defined, because only a boxed int matches
        /// the zero test.
        /// </summary>
        public bool IsUndefined
        {
            get
            {
                if (Value != null)
                    if (Value is int && (int)Value == 0)
                    {
                    }
                    else
                        return false;

                if (Quality != 0) return false;
                if (Seconds != 0) return false;
                if (Nanoseconds != 0) return false;
                return true;
            }
        }

        /// <summary>
        /// The new delegate is called at once with the current state, so a listener never waits for
        /// the next change to see the value.
        /// </summary>
        public void AddDelegate(PointChangedDelegate ev, object userdata)
        {
            BindingData bdata = new BindingData(ev, userdata);
            m_PointChangedDelegates.Add(++m_DelegateCount, bdata);
            ev(this, userdata);
        }

        /// <summary>
        /// Removes only the first registration found for this delegate. Other registrations of the
        /// same delegate stay.
        /// </summary>
        public void RemoveDelegate(PointChangedDelegate ev)    
        {
            foreach (KeyValuePair<int, BindingData> kv in m_PointChangedDelegates)
            {
                if (kv.Value.m_delegate == ev)
                {
                    m_PointChangedDelegates.Remove(kv.Key);
                    // Leaving the loop at once is required, because the dictionary was just
                    // modified and its enumerator can no longer be used.
                    break;
                }
            }
        }

        public int AttachmentCount
        {
            get
            {
                return m_PointChangedDelegates.Count;
            }
        }

        /// <summary>
        /// Tells the listeners of a new value, unless the point is held: a hold (a transaction)
        /// keeps the notice back until its release.
        /// </summary>
        private void NotifyValueChanged()
        {
            if (m_held == 0)
                NotifyPointChanged();
        }

        public void NotifyPointChanged()
        {
            // The values are copied first, so a listener may add or remove delegates while the
            // notice is running.
            foreach (BindingData bdata in new List<BindingData>(m_PointChangedDelegates.Values))
            {
                // A listener that throws is skipped, so the remaining listeners are still called.
                try
                {
                    bdata.m_delegate(this, bdata.m_userdata);
                }
                catch
                {
                }
            }
        }

        //indicates whether the Point is in a transaction or not
        public int hold() { return ++m_held; }

        //DataHub uses atomic counting on this, but since all settings are concurrent
        //on a single thread here, we can do away with that.  If you were handling things on
        //different threads, you might need to take that into account.
        public int release()
        {
            // Example: after two holds, the first release returns 1 and notifies nobody. The
            // second release brings the count to 0 and notifies. A release with no hold also
            // resets the count to 0 and notifies.
            m_held--;
            if (m_held > 0)
                return m_held;

            m_held = 0;
            NotifyValueChanged();

            return m_held;
        }

        public void clear()
        {
            // Resets the point to the integer zero with type code 2. Because Timestamp 0 lies
            // below DAYS_TO_UNIX_TIME, the timestamp callback sets Seconds and Nanoseconds to 0.
            setName(null);
            m_type = 2;
            m_confidence = 0;
            m_locked = 0;
            m_security = 0;
            Value = 0;
            Quality = 0;
            Timestamp = 0;
            m_flags = 0;
            m_userdata = null;
            NotifyValueChanged();
        }

        public void copy(DataHubPoint src)
        {
            // Copies the point's data only. Registered delegates, the hold count and IsInternal
            // stay as they were on this point.
            setName(src.m_name);
            m_type = src.m_type;
            m_confidence = src.m_confidence;
            m_locked = src.m_locked;
            m_security = src.m_security;
            Value = src.Value;
            Quality = src.Quality;
            Timestamp = src.Timestamp;
            m_flags = src.m_flags;
            m_userdata = src.m_userdata;

            NotifyValueChanged();
        }

        /// <summary>
        /// A point as the hub describes it: the value text is read as the given type code.
        /// </summary>
        public DataHubPoint(string name, int type, string svalue, int iconf, int iquality, int isecurity, int ilocked,
            int iseconds, int inanoseconds, PointFlags flags)
        {
            setName(name);
            // setValueFromString can throw a DataHubPointException for text it cannot parse. In
            // that case setInfo never runs and the constructor fails.
            setValueFromString(svalue, type);
            setInfo(iconf, iquality, isecurity, ilocked, iseconds, inanoseconds, flags);
        }

        public void setInfo(int iconf, int iquality, int isecurity, int ilocked, int iseconds, int inanoseconds, PointFlags flags)
        {
            m_confidence = iconf;
            m_locked = ilocked;
            m_security = isecurity;
            Quality = iquality;
            // Setting Timestamp also refreshes Seconds, Nanoseconds and TimestampAsLocalTime
            // through Timestamp_Changed.
            Timestamp = UnixTimeToWindowsTime(iseconds, inanoseconds);
            m_flags = flags;
        }

        public void setInfo(DataHubPoint point)
        {
            m_confidence = point.m_confidence;
            m_locked = point.m_locked;
            m_security = point.m_security;
            Quality = point.Quality;
            Timestamp = point.Timestamp;
            m_flags = point.m_flags;
        }


        public string getStringValue()
        {
            return getStringValue(Value);
        }

        public long getIntValue()
        {
            return getIntValue(Value);
        }

        public double getDoubleValue()
        {
            return getDoubleValue(Value);
        }

        public static string getStringValue(object value)
        {
            // Doubles and ints are written with the invariant culture, so 3.5 becomes "3.5"
            // whatever the user's locale. Other types, long included, fall back to ToString().
            if ((value is string) || (value is double) || (value is int))
            {
                if (value is double)
                {
                    double d = (double)value;
                    string s = d.ToString(CultureInfo.InvariantCulture.NumberFormat);
                    return s;
                }
                else if (value is string)
                {
                    return (string)value;
                }
                else if (value is int)
                {
                    int a = (int)value;
                    return a.ToString(CultureInfo.InvariantCulture.NumberFormat);
                }
                else
                    return value.ToString();
            }
            else
                return value.ToString();
        }

        public static double getDoubleValue(object invalue)
        {
            double result = 0.0;

            if (invalue is string)
            {
                // Text that does not parse leaves the result at 0.0.
                double.TryParse((string)invalue, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out result);
            }
            else if (invalue is IConvertible)
            {
                TypeCode tc = ((IConvertible)invalue).GetTypeCode();
                // Only type codes from Char through Decimal are converted. bool, DateTime and any
                // other types give 0.
                if (TypeCode.Char <= tc && tc <= TypeCode.Decimal)
                    result = ((IConvertible)invalue).ToDouble(CultureInfo.InvariantCulture.NumberFormat);
            }

            return result;
        }

        public static long getIntValue(object invalue)
        {
            long result = 0;

            if (invalue is string)
            {
                // Text must be a whole number: "3.7" fails to parse and gives 0. A double 3.7 goes
                // through ToInt64, which rounds it to 4.
                long.TryParse((string)invalue, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat, out result);
            }
            else if (invalue is IConvertible)
            {
                TypeCode tc = ((IConvertible)invalue).GetTypeCode();
                if (TypeCode.Char <= tc && tc <= TypeCode.Decimal)
                    result = ((IConvertible)invalue).ToInt64(CultureInfo.InvariantCulture.NumberFormat);
            }

            return result;
        }

        /// <summary>
        /// Type codes 0, 1 and 2 convert the value to a string, double or long. Any other code
        /// returns the value unchanged.
        /// </summary>
        public static object getTypedObject(object value, int type)
        {
            switch (type)
            {
                case 0:
                    value = getStringValue(value);
                    break;
                case 1:
                    value = getDoubleValue(value);
                    break;
                case 2:
                    value = getIntValue(value);
                    break;
            }

            return value;
        }

        public void setValueFromObject(object value, int type)
        {
            // Unlike setValue, neither setValueFromObject overload calls NotifyValueChanged, so
            // listeners hear of the change only when something else notifies them.
            if (IsInternal == false)
            {
                m_type = type;
                switch (type)
                {
                    default:
                        Value = value;
                        return;
                    case 2:
                        Value = getIntValue(value);
                        return;
                    case 1:
                        Value = getDoubleValue(value);
                        return;
                    case 0:
                        Value = getStringValue(value);
                        return;
                }
            }
            else
                Value = value;
        }

        public void setValueFromObject(object value)
        {
            if (IsInternal == false)
            {
                // IsReal is tested before IsInt, so a value that passes both is stored as a double
                // with type 1.
                if (value.IsReal())
                {
                    Value = Convert.ToDouble(value, CultureInfo.InvariantCulture.NumberFormat);
                    m_type = 1;
                }
                else if (value.IsInt())
                {
                    Value = Convert.ToInt32(value);
                    m_type = 2;
                }
                else if (value is bool)
                {
                    // A bool is stored as the int 1 or 0 with type code 2.
                    Value = ((bool)value) ? 1 : 0;
                    m_type = 2;
                }
                else if (value is string)
                {
                    Value = (string)value;
                    m_type = 0;
                }
                else
                {
                    Value = value.ToString();
                    m_type = 0;
                }
            }
            else
                Value = value;
        }

        public void setValueFromString(string value, int type)
        {
            try
            {
                // The type code is set before parsing, so it stays as given even when parsing
                // fails.
                m_type = type;
                switch (type)
                {
                    default:
                        Value = value;
                        break;
                    case 2:
                        Value = long.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case 1:
                        Value = double.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
                        break;
                    case 0:
                        Value = value;
                        break;
                }
            }
            catch (Exception ex)
            {
                // The value becomes 0 before the exception is thrown, so the point never keeps the
                // unparsed text under a numeric type.
                Value = 0;
                throw new DataHubConnector.DataHubPointException(ex.Message, ex, this);
            }
            finally
            {
                // Listeners are notified even when parsing failed; they then see the 0 set above.
                NotifyValueChanged();
            }
        }

        public void setValueFromString(string value)
        {
            long l;
            double d;

            // The long parse runs first, so "42" becomes a long with type 2, "4.2" a double with
            // type 1, and "abc" stays a string with type 0.
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture.NumberFormat, out l))
            {
                Value = l;
                m_type =  2;
            }
            else if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out d))
            {
                Value = d;
                m_type = 1;
            }
            else
            {
                Value = value;
                m_type = 0;
            }

            NotifyValueChanged();
        }

        /// <summary>
        /// This is the OLE Automation day number of the Unix epoch, the base that ToOADate and
        /// FromOADate use.
        /// </summary>
        public const double DAYS_TO_UNIX_TIME = 25569;
        public const double SECS_PER_DAY = 60 * 60 * 24;

        // convert seconds + nanoseconds since Jan 1, 1970 to a DateTime custom time base in days (double) UTC
        public static double UnixTimeToWindowsTime(int secs, int nsecs)
        {
            // Example: 86400 seconds plus 500000000 nanoseconds is 86400.5 seconds, or about
            // 1.0000058 days, which gives about 25570.0000058.
            double reltime = (double)secs + ((double)nsecs / (double)1000000000.0);
            double dayencode = reltime / SECS_PER_DAY; // convert to days
            
            return DAYS_TO_UNIX_TIME + dayencode;
        }

        public static double UnixTimeToWindowsTime(double unixtime)
        {
            double dayencode = unixtime / SECS_PER_DAY;
            return DAYS_TO_UNIX_TIME + dayencode;
        }

        public static double WindowsTimeToUnixTime(double wdate)
        {
            wdate -= DAYS_TO_UNIX_TIME;
            wdate *= SECS_PER_DAY;

            return wdate;
        }

        public static int WindowsTimeToUnixTime(double wdate, out int secs, out int nsecs)
        {
            secs = nsecs = 0;

            // Day numbers before the Unix epoch return -1 and leave both outputs at 0.
            if (wdate < DAYS_TO_UNIX_TIME)  // Invalid date for Unix error
                return -1;

            wdate -= DAYS_TO_UNIX_TIME;
            wdate *= SECS_PER_DAY;

            secs = (int)Math.Floor(wdate);
            // Example: 25570.5 is 1.5 days past the epoch, which gives 129600 seconds and 0
            // nanoseconds.
            nsecs = (int)((wdate - (double)secs) * 1000000000.0);

            return 0;
        }

        public void setTimeStamp(int seconds, int nanoseconds)
        {
            m_seconds = seconds;
            m_nanoseconds = nanoseconds;
            // The Timestamp setter fires Timestamp_Changed, which recomputes both fields from the
            // day number just built.
            Timestamp = UnixTimeToWindowsTime(seconds, nanoseconds);
        }

        public void setTimeStamp(DateTime datetime)
        {
            double wdate = datetime.ToOADate();

            // ToOADate ignores DateTime.Kind. setTimeStamp() passes UtcNow, so that path stores a
            // UTC day number.
            setTimeStamp(wdate);
        }

        public void setTimeStamp()
        {
            setTimeStamp(DateTime.UtcNow);
        }

        public void setTimeStamp(double oadate)
        {
            int secs, nsecs;
            // A date before the Unix epoch leaves the timestamp unchanged.
            if (WindowsTimeToUnixTime(oadate, out secs, out nsecs) == 0)
                setTimeStamp(secs, nsecs);
        }

        public static DateTime TimestampToDateTime(double timestamp)
        {
            return DateTime.FromOADate(timestamp);
        }

        // Note: Quality State values are not bit values, but they are interpreted by bit fields

        public const int PT_TYPE_STRING = 0; // string
        public const int PT_TYPE_REAL = 1;  // double precision
        public const int PT_TYPE_INT64 = 2;   // 64-bit integer
        public const int PT_TYPE_VOID = 3;

/*
    Quality and State codes are defined as "sub-fields" of [Quality] using the PT_QUALITY_MASK.
    Quality and state codes are completely independent, a state code does not define the quality
    of a point any more than the quality code defines the state. Applications should test the
    quality and state of a point independently.
*/

        public const int PT_QUALITY_MASK = 0xc0;
        /// <summary>
        /// The status mask 0xfc drops only the two limit bits. The quality mask 0xc0 keeps only the
        /// top two bits.
        /// </summary>
        public const int PT_STATUS_MASK = 0xfc;
        public const int PT_LIMIT_MASK = 0x03; // limit field

        public const int PT_QUALITY_BAD = 0x00;        // set by DataHub on initialization
        public const int PT_QUALITY_UNCERTAIN = 0x40;  // Quality for DH restart if Quality has not been set by server
        // workbench or server has not changed quality between active updates
        public const int PT_QUALITY_GOOD = 0xc0;

        public const int PT_QUALITY_CONFIG_ERROR = 0x04;
        public const int PT_QUALITY_NOT_CONNECTED = 0x08;
        public const int PT_QUALITY_DEVICE_FAILURE = 0x0C;
        public const int PT_QUALITY_SENSOR_FAILURE = 0x10;
        public const int PT_QUALITY_LAST_KNOWN = 0x14;
        public const int PT_QUALITY_COMM_FAILURE = 0x18;
        public const int PT_QUALITY_OUT_OF_SERVICE = 0X1C;

        // these quality codes do not have a corresponding bad/good/uncertain base code.
        public const int PT_QUALITY_LAST_USABLE = PT_QUALITY_UNCERTAIN + PT_QUALITY_CONFIG_ERROR;
        /// <summary>
        /// These codes combine the uncertain base 0x40 with a status code: LAST_USABLE is 0x44,
        /// SENSOR_CAL 0x50, EGU_EXCEEDED 0x54 and SUB_NORMAL 0x58.
        /// </summary>
        public const int PT_QUALITY_SENSOR_CAL = PT_QUALITY_UNCERTAIN + PT_QUALITY_SENSOR_FAILURE;
        public const int PT_QUALITY_EGU_EXCEEDED = PT_QUALITY_UNCERTAIN + PT_QUALITY_LAST_KNOWN;
        public const int PT_QUALITY_SUB_NORMAL = PT_QUALITY_UNCERTAIN + PT_QUALITY_COMM_FAILURE;

        //Workbench gateway can set the quality value on demand to local override
        public const int PT_QUALITY_LOCAL_OVERRIDE = 0xd8;

        public static readonly DependencyProperty PointNameProperty =
             DependencyProperty.Register("PointName", typeof(string), typeof(DataHubPoint), null);

        /// <summary>
        /// Every change of Value runs Value_Changed, which keeps TableData in step with the new
        /// value.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
              DependencyProperty.Register("Value", typeof(object), typeof(DataHubPoint), new PropertyMetadata(
              new PropertyChangedCallback(Value_Changed)));

        /// <summary>
        /// The TableData pattern requires a TableData root element, optionally after an XML
        /// declaration. The header pattern accepts any XML declaration, which is why it is tested
        /// after the TableData pattern.
        /// </summary>
        private static Regex xmlTableDataRegex = new Regex(@"^\s*(<\?xml.*\?>)?\s*<TableData(\s|>)", RegexOptions.Singleline);
        private static Regex xmlHeaderRegex = new Regex(@"^\s*(<\?xml.*\?>)", RegexOptions.Singleline);
        private static Regex arrayRegex = new Regex(@"^\s*\[.*\]\s*$", RegexOptions.Singleline);

        private static void Value_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubPoint point = sender as DataHubPoint;

            if (point != null)
            {
                if (e.NewValue is string)
                {
                    string s = (string)e.NewValue;

                    // The tests run in order: bracketed array text, TableData XML, any other XML,
                    // text with tabs or newlines, and anything else. Any other XML and anything
                    // else both yield TableData.Empty.
                    if (arrayRegex.IsMatch(s))
                    {
                        TableData table = point.TableData;
                        if (table == null)
                            table = new TableData();

                        // If parsing fails, TableData is not assigned; an existing table keeps
                        // whatever state FromArrayString left it in.
                        if (table.FromArrayString(s))
                            point.TableData = table;
                    }
                    else if (xmlTableDataRegex.IsMatch(s))
                    {
                        TableData table = point.TableData;
                        if (table == null)
                            table = new TableData();

                        if (table.FromXml(s))
                        {
                            point.TableData = table;
                        }
                    }
                    else if (xmlHeaderRegex.IsMatch(s))
                    {
                        point.TableData = TableData.Empty; // default value
                    }
                    else if (s.Contains("\t") || s.Contains("\n"))
                    {
                        // Text holding a tab or newline is read as rows and columns, as pasted
                        // from a spreadsheet.
                        TableData table = point.TableData;
                        if (table == null)
                            table = new TableData();

                        if (table.FromExcelString(s))
                            point.TableData = table;
                    }
                    else
                    {
                        point.TableData = TableData.Empty; // default value
                    }
                }
                else if (e.NewValue is TableData)
                {
                    // A TableData value is used directly, without copying.
                    point.TableData = e.NewValue as TableData;
                }
                else if (e.NewValue is XElement)
                {
                    TableData table = point.TableData;

                    if (table == null)
                        table = new TableData();

                    // For a single element, its child elements are parsed as the table.
                    if (table.FromXmlElementList( (e.NewValue as XContainer).Elements()) == true)
                        point.TableData = table;
                }
                else if (e.NewValue is IEnumerable<XElement>)
                {
                    TableData table = point.TableData;

                    if (table == null)
                        table = new TableData();

                    if (table.FromXmlElementList(e.NewValue as IEnumerable<XElement>) == true)
                        point.TableData = table;
                }
                else
                {
                    // Numbers, null and other types clear the table to TableData.Empty.
                    point.TableData = TableData.Empty; // default value
                }
            }
        }

        public static readonly DependencyProperty QualityProperty =
             DependencyProperty.Register("Quality", typeof(int), typeof(DataHubPoint), new PropertyMetadata(
             new PropertyChangedCallback(Quality_Changed)));


        public int Quality
        {
            get
            {
                return (int)GetValue(QualityProperty);
            }
            set
            {
                SetValue(QualityProperty, value);
            }
        }

        private static void Quality_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

        }

        public static readonly DependencyProperty TimestampProperty =
             DependencyProperty.Register("Timestamp", typeof(double), typeof(DataHubPoint), new PropertyMetadata(
             new PropertyChangedCallback(Timestamp_Changed)));

        public double Timestamp
        {
            get
            {
                return (double)GetValue(TimestampProperty);
            }
            set
            {
                SetValue(TimestampProperty, value);
            }
        }

        private static void Timestamp_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Seconds and Nanoseconds are always derived from the day number here. A value before
            // the epoch sets both to 0. TimestampAsLocalTime treats the day number as UTC and
            // converts it to local time.
            DataHubPoint dhp = sender as DataHubPoint;
            if (dhp != null)
            {
                WindowsTimeToUnixTime((double)e.NewValue, out dhp.m_seconds, out dhp.m_nanoseconds);
                dhp.TimestampAsLocalTime = TimestampToDateTime(dhp.Timestamp).ToLocalTime();
            }
        }

        public static readonly DependencyProperty TimestampAsLocalTimeProperty =
            DependencyProperty.Register("TimestampAsLocalTime", typeof(DateTime), typeof(DataHubPoint), null);

        public DateTime TimestampAsLocalTime
        {
            get
            {
                return (DateTime)GetValue(TimestampAsLocalTimeProperty);
            }
            set
            {
                SetValue(TimestampAsLocalTimeProperty, value);
            }
        }

        public int CompareTo(object obj)
        {
            // Uses string.CompareTo on the names, which is a culture-sensitive comparison.
            return this.Name.CompareTo((obj as DataHubPoint).Name);
        }

        // convert quality code to string
        public static string getQualityString(int quality)
        {
            string qstr = "Unknown";

            // Only exact codes match. A good point with limit bits set, such as 0xc1, reports
            // "Unknown".
            switch (quality)
            {
                case PT_QUALITY_BAD: qstr = "Bad"; break;
                case PT_QUALITY_CONFIG_ERROR: qstr = "Config error"; break;
                case PT_QUALITY_NOT_CONNECTED: qstr = "Not connected"; break;
                case PT_QUALITY_DEVICE_FAILURE: qstr = "Device failure"; break;
                case PT_QUALITY_SENSOR_FAILURE: qstr = "Sensor failure"; break;
                case PT_QUALITY_LAST_KNOWN: qstr = "Last known"; break;
                case PT_QUALITY_COMM_FAILURE: qstr = "Comm failure"; break;
                case PT_QUALITY_OUT_OF_SERVICE: qstr = "Out of service"; break;
                case PT_QUALITY_UNCERTAIN: qstr = "Uncertain"; break;
                case PT_QUALITY_LAST_USABLE: qstr = "Last usable"; break;
                case PT_QUALITY_SENSOR_CAL: qstr = "Sensor calibration"; break;
                case PT_QUALITY_EGU_EXCEEDED: qstr = "EGU exceeded"; break;
                case PT_QUALITY_SUB_NORMAL: qstr = "Subnormal"; break;
                case PT_QUALITY_GOOD: qstr = "Good"; break;
                case PT_QUALITY_LOCAL_OVERRIDE: qstr = "Local override"; break;
                default: qstr = "Unknown"; break;
            }

            return qstr;
        }

        public string getQualityString()
        {
            return getQualityString(Quality);
        }

        public string getDateString()
        {
            DateTime dt = DateTime.FromOADate(Timestamp);
            dt = dt.ToLocalTime();
            // Integer division truncates nanoseconds to milliseconds: 123456789 becomes 123, and
            // the string ends in ".123".
            double ns = Nanoseconds / 1000000;
            return dt.ToString("MMM dd HH:mm:ss") + "." + ns.ToString("000");
        }

        public static string unqualifyName(string pointname)
        {
            int cindex;
            // Strips up to the last colon, so "a:b:c" becomes "c". A name without a colon is
            // returned as is.
            while ((cindex = pointname.IndexOf(":", System.StringComparison.Ordinal)) != -1)
                pointname = pointname.Substring(cindex + 1);

            return pointname;
        }

        public static string qualifyName(string domainname, string pointname)
        {
            // Any domain already on the point name is replaced: qualifyName("d", "x:y") gives
            // "d:y".
            return domainname + ":" + unqualifyName(pointname);
        }

        public void setName(string name)
        {
            m_name = name;
            PointName = m_name;  // This way, the point name can be referenced on the datasubscriber
        }

        public void setName(string sdomain, string sname)
        {
            // The name part is joined as given, without removing a domain already on it.
            m_name = sdomain + ":" + sname;
            PointName = m_name;  // This way, the point name can be referenced on the datasubscriber
        }
        
        public void setConfidence(int confidence) { m_confidence = confidence; }

        public void setType(int type) { m_type = type; }
        public void setLocked(int locked) { m_locked = locked; }
        public void setSecurity(int security) { m_security = security; }

        public void setFlags(PointFlags flags) { m_flags = flags; }

        // Unfortunately, we have to expose the datatype of the point, because the DataHubValue can be anything
        // We can probably get away with setting to the type of what is set.
        
        public void setValue(int value)
        {
            // Stores a boxed int, whereas setValueFromString with type 2 stores a long. Both
            // report type code 2.
            m_type = 2;
            Value = value;
            NotifyValueChanged();
        }

        public void setValue(double value)
        {
            m_type = 1;
            Value = value;
            NotifyValueChanged();
        }

        public void setValue(string value)
        {
            m_type = 0;
            Value = value;
            NotifyValueChanged();
        }

        public void setValue(DataHubPoint point)
        {
            m_type = point.m_type;
            Value = point.Value;
            NotifyValueChanged();
        }

        public void setUserdata(object value) { m_userdata = value; }


        public string getName() { return m_name; }
        public int getType() { return m_type; }
        public int getConfidence() { return m_confidence; }
        public int getLocked() { return m_locked; }
        public int getSecurity() { return m_security; }
        public PointFlags getFlags() { return m_flags; }
        public object getUserdata() { return m_userdata; }
        public string PointName
        {
            get
            {
                return (string)GetValue(PointNameProperty);
            }
            set
            {
                SetValue(PointNameProperty, value);
            }
        }

        public string UnqualifiedName
        {
            get
            {
                return unqualifyName(m_name);
            }
        }

        public string DomainName
        {
            get
            {
                int i;
                // Takes the text before the first colon, so "a:b:c" gives "a", while
                // UnqualifiedName gives "c". A name without a colon has no domain and gives null.
                if ((i = m_name.IndexOf(':')) >= 0)
                {
                    return m_name.Substring(0, i);
                }

                return null;
            }
        }


        public string QualifiedName
        {
            get
            {
                return m_name;
            }
        }

        public string Name 
        { 
            get
            {
                return m_name;
            }
            set
            {
                setName(value);
            }
        } 


        public int Type
        {
            get
            {
                return m_type;
            }
            set
            {
                setType(value);
            }
        }

        public int Confidence
        {
            get
            {
                return m_confidence;
            }
            set
            {
                setConfidence(value);
            }
        }


        public int Locked
        {
            get
            {
                return m_locked;
            }
            set
            {
                m_locked = value;
            }
        }

        public int Security
        {
            get
            {
                return m_security;
            }
            set
            {
                m_security = value;
            }
        }

        public int Seconds
        {
            get
            {
                return m_seconds;
            }
            // Set only by setTimeStamp and the Timestamp change callback, so these fields follow
            // Timestamp.
            private set
            {
                m_seconds = value;
            }
        }

        public int Nanoseconds
        {
            get
            {
                return m_nanoseconds;
            }
            private set
            {
                m_nanoseconds = value;
            }
        }

        public PointFlags Flags
        {
            get
            {
                return m_flags;
            }
            set
            {
                m_flags = value;
            }
        }
        public object Userdata
        {
            get
            {
                return m_userdata;
            }
            set
            {
                m_userdata = value;
            }
        }
        /// <summary>
        /// Assigning IntVal goes through setValue(double): IntVal = 5 stores 5.0 with type code 1.
        /// </summary>
        public long IntVal { get { return getIntValue(); } set { this.setValue((double)value); } }
        public double DblVal { get { return getDoubleValue(); } set { setValue(value); } }
        public string StrVal { get { return getStringValue(); } set { setValue(value); } }

        public object Value 
        {
            // Writing Value directly sets no type code and notifies no delegates. It only triggers
            // the TableData refresh in Value_Changed.
            get { return (object)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); } 
        }

        /// <summary>
        /// The userdata argument is the object given to AddDelegate with that registration.
        /// </summary>
        public delegate void PointChangedDelegate(DataHubPoint point, object userdata);
    }
}
