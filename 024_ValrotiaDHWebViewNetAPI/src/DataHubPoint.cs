/*
 * Wraps a DataHub point so that UI code can bind to it. Each constructor subscribes
 * SetTableDataFromValue to the base OnChanged event, and that handler rebuilds TableData from the
 * current value. AddDelegate and RemoveDelegate keep a numbered set of change listeners, which
 * NotifyPointChanged calls before it raises PropertyChanged. setValueFromObject picks the point
 * type from the runtime type of the value it is given. The timestamp helpers convert between
 * DateTime and the OLE Automation double held in Timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Valrotia.DHWebViewNetAPI
{
    // Inside the namespace, so these names win over the plugin framework's Valrotia.DataPoint and kin.
    using Valrotia.DataHubAPI;

    public class DataHubPoint : DataPoint, IVqt, Valrotia.DHSilverlightAPI.IVqt, System.ComponentModel.INotifyPropertyChanged
    {
        public TableData TableData {get; set; }
        public bool IsInternal { get; set; }
        /// <summary>
        /// Counts only listeners added through AddDelegate, not PropertyChanged subscribers.
        /// </summary>
        public int AttachmentCount { get { return m_PointChangedDelegates.Count; } }
        int IVqt.Quality { get { return (int) Quality; }}
        int Valrotia.DHSilverlightAPI.IVqt.Quality { get { return (int) Quality; }}

        public string PointName
        {
            // Internal points report their short Name, and all others report FullName.
            get { return IsInternal ? Name : FullName; }
        }

        public DateTime TimestampAsLocalTime
        {
            get
            {
                // FromOADate returns a DateTime of unspecified kind, which ToLocalTime treats as
                // UTC, matching how setTimeStamp stores the value.
                return TimestampToDateTime(this.Timestamp).ToLocalTime();
            }
        }
        
        public DataHubPoint()
            : base()
        {
            base.OnChanged += new DataPointBase.OnChangeDelegate(SetTableDataFromValue);
        }

        public DataHubPoint(string sname)
            : base(sname)
        {
            base.OnChanged += new DataPointBase.OnChangeDelegate(SetTableDataFromValue);
        }

        public DataHubPoint(string sname, PointType itype, string svalue,
        int iconf, PointQuality iquality, int isecurity, int ilocked,
        int iseconds, int inanoseconds, int flags)
            : base(sname, itype, svalue, iconf, iquality, isecurity, ilocked, iseconds, inanoseconds, flags)
        {
            base.OnChanged += new DataPointBase.OnChangeDelegate(SetTableDataFromValue);
        }
        /// <summary>
        /// Keyed by the running number from m_DelegateNumber, so the same delegate can be added
        /// more than once under different keys.
        /// </summary>
        private Dictionary<int, BindingData> m_PointChangedDelegates = new Dictionary<int, BindingData>();

        /// <summary>
        /// For string points the patterns are tried in order. The TableData pattern must come
        /// before the bare XML header one, because a value such as &lt;?xml
        /// version="1.0"?&gt;&lt;TableData&gt; matches both. When a parse returns false the
        /// property is not reassigned, and a value that is already a TableData leaves it untouched.
        /// </summary>
        private void SetTableDataFromValue(DataPointBase point, PointVQT previous, ChangeFlags flags)
        {
            if (this.PointType == PointType.STRING)
            {
                string strVal = this.getStringValue();
                if (arrayRegex.IsMatch(strVal))
                {
                    // Parses into the existing TableData object when one is set, and creates a new
                    // one only when the property is null.
                    TableData t = this.TableData ?? new TableData();
                    if (t.FromArrayString(strVal))
                    {
                        this.TableData = t;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (xmlTableDataRegex.IsMatch(strVal))
                {
                    TableData t = this.TableData ?? new TableData();
                    if (t.FromXml(strVal))
                    {
                        this.TableData = t;
                    }
                }
                else if (xmlHeaderRegex.IsMatch(strVal))
                {
                    this.TableData = TableData.Empty;
                }
                else if (strVal.Contains('\t') || strVal.Contains('\n'))
                {
                    TableData t = this.TableData ?? new TableData();
                    if (t.FromExcelString(strVal))
                    {
                        this.TableData = t;
                    }
                }
                else
                {
                    this.TableData = TableData.Empty;
                }
            }
            else if (!(this.Value is TableData) && (this.Value as XElement) != null)
            {
                this.TableData = this.TableData ?? new TableData();
                this.TableData.FromXmlElementList((this.Value as XElement).Elements());
            }
            else if (!(this.Value is TableData) && (this.Value as IEnumerable<XElement>) != null)
            {
                this.TableData = this.TableData ?? new TableData();
                this.TableData.FromXmlElementList(this.Value as IEnumerable<XElement>);
            }
            else if (!(this.Value is TableData))
            {
                this.TableData = TableData.Empty;
            }
        }

        public void AddDelegate(PointChangedDelegate ev, Object userdata)
        {
            BindingData data = new BindingData(ev, userdata);
            m_PointChangedDelegates.Add(++this.m_DelegateNumber, data);
            // The listener is called at once, so it sees the current state without waiting for a
            // change.
            ev.Invoke(this, userdata);
        }
        
        private int m_DelegateNumber = 0;

        public void RemoveDelegate(PointChangedDelegate ev)
        {
            foreach (KeyValuePair<int, BindingData> data in m_PointChangedDelegates)
            {
                if (data.Value.m_delegate == ev)
                {
                    // Returning right after Remove ends the loop before the changed dictionary is
                    // enumerated again, which would throw. Only the first matching entry is
                    // removed.
                    m_PointChangedDelegates.Remove(data.Key);
                    return;
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Calls the change listeners, then tells bindings that any property may have changed.
        /// </summary>
        public void NotifyPointChanged()
        {
            // Iterates over a copy so a listener may add or remove delegates during the call. Each
            // exception is swallowed so the remaining listeners still run.
            foreach (BindingData data in new List<BindingData>(m_PointChangedDelegates.Values))
            {
                try
                {
                    data.m_delegate(this, data.m_userdata);
                }
                catch { }
            }
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(string.Empty));
        }
        
        /// <summary>
        /// Sets the time; the point keeps it as a UTC OLE Automation date, so a local time is
        /// converted and any other is taken as UTC.
        /// </summary>
        public void setTimeStamp(DateTime time)
        {
            this.Timestamp = (time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time).ToOADate();
        }

        /// <summary>
        /// Sets the time to now.
        /// </summary>
        public void setTimeStamp()
        {
            setTimeStamp(DateTime.UtcNow);
        }

        public bool HasFlag(PointFlags flag)
        {
            // True if any bit of flag is set, so a combined mask matches when only one of its bits
            // is present.
            return (this.Flags & (int)flag) != 0;
        }

        public static DateTime TimestampToDateTime(double timestamp)
        {
            return DateTime.FromOADate(timestamp); ;
        }

        public bool IsUndefined
        {
            get
            {
                // Only a boxed int zero counts here; a zero of another numeric type, such as a
                // long, leaves the point defined.
                if ((this.Value == null || (this.Value is int && (int)this.Value == 0)) &&
                        this.Quality == PointQuality.BAD &&
                        this.Timestamp == 0)
                {
                    return true;
                }
                return false;
            }
        }

        public void setValueFromObject(object value)
        {
            // Internal points store the object unchanged and keep their point type.
            if (this.IsInternal)
            {
                Value = value;
            }
            else
            {
                // IsReal is checked first and accepts numeric strings, so the string "42" becomes
                // REAL 42.0 rather than an integer.
                if (value.IsReal())
                {
                    this.Value = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    this.PointType = PointType.REAL;
                }
                else if (value.IsInt())
                {
                    // Convert.ToInt32 throws OverflowException for values outside the Int32 range,
                    // for example 3000000000L.
                    this.Value = Convert.ToInt32(value);
                    this.PointType = PointType.INT64;
                }
                else if (value is string)
                {
                    this.Value = (string)value;
                    this.PointType = PointType.STRING;
                }
                else if (value is bool)
                {
                    // True is stored as 1 and false as 0.
                    this.Value = (bool)value ? 1 : 0;
                    this.PointType = PointType.INT64;
                }
                else
                {
                    this.Value = value.ToString();
                    this.PointType = PointType.STRING;
                }
            }
        }
        object IVqt.Value
        {
            get { return this.Value; }
        }
        object Valrotia.DHSilverlightAPI.IVqt.Value
        {
            get { return this.Value; }
        }

        double IVqt.Timestamp
        {
            get { return this.Timestamp; }
        }
        double Valrotia.DHSilverlightAPI.IVqt.Timestamp
        {
            get { return this.Timestamp; }
        }

        public override string ToString()
        {
            return FullName ?? base.ToString();
        }

        /// <summary>
        /// Matches an optional XML declaration followed by a TableData element whose name ends in
        /// whitespace or '&gt;', so &lt;TableDataSet&gt; does not match.
        /// </summary>
        private static Regex xmlTableDataRegex = new Regex(@"^\s*(<\?xml.*\?>)?\s*<TableData(\s|>)", System.Text.RegularExpressions.RegexOptions.Singleline);
        private static Regex xmlHeaderRegex = new Regex(@"^\s*(<\?xml.*\?>)", System.Text.RegularExpressions.RegexOptions.Singleline);
        /// <summary>
        /// Singleline lets . span newlines, so a multi-line value counts as an array when it starts
        /// with [ and ends with ], apart from surrounding whitespace.
        /// </summary>
        private static Regex arrayRegex = new Regex(@"^\s*\[.*\]\s*$", System.Text.RegularExpressions.RegexOptions.Singleline);
    }
}
