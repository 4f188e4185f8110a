using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Valrotia
{
    // Every object in the name hierarchy derives from DataPointBase
    public partial class DataPointBase : MarshalByRefObject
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
        /// <summary>
        /// Set through the private Parent setter, so outside code moves a point only through
        /// Reparent.
        /// </summary>
        Valrotia.DataPointBase m_parent;
        protected String m_domainname;		// only for real point
        public DataModelBase m_Model;
        public Dictionary<string, DataPointBase> Children
        {
            get { return null; }
            private set { }
        }
        /// <summary>
        /// Keyed by string, so two children with the same key cannot both be held.
        /// </summary>
        Dictionary<string, DataPointBase> m_children;
        public event OnChangeDelegate OnChanged
        {
            add { }
            remove { }
        }
        /// <summary>
        /// Backing delegate for OnChanged; the public event wraps it with explicit add and remove
        /// accessors.
        /// </summary>
        OnChangeDelegate m_onChanged;
        public event PointListenerStateDelegate OnListenerStateChanged
        {
            add { }
            remove { }
        }
        /// <summary>
        /// Backing delegate for OnListenerStateChanged, wrapped the same way as m_onChanged.
        /// </summary>
        PointListenerStateDelegate m_onListenerStateChanged;
        public string VariantTypeName;
        /// <summary>
        /// Days from the OLE Automation date epoch (30 Dec 1899) to the Unix epoch (1 Jan 1970).
        /// Adding it to a Unix time in days gives a Windows double date; for example, 86400 seconds
        /// is 1 day, so 1 + 25569 = 25570.0.
        /// </summary>
        public const double DAYS_TO_UNIX_TIME = 25569; // from http://msdn.microsoft.com/en-us/library/system.datetime.minvalue.aspx
        /// <summary>
        /// Divisor for turning seconds into the fractional days used by Windows double dates; for
        /// example, 43200 seconds is 0.5 days.
        /// </summary>
        public const double SECS_PER_DAY = 86400;
        DataDomain m_domain;
        public DataPointBase Parent
        {
            get { return null; }
            private set { }
        }
        public bool IsAssembly { get { return true; } }
        public bool IsAttribute { get { return true; } }
        public bool IsProperty { get { return true; } }
        public bool IsBranch { get { return true; } }
        public bool IsValid { get { return true; } set { } }
        /// <summary>
        /// Lets subclasses such as DataPoint build an instance without a name and fill its fields
        /// later.
        /// </summary>
        protected DataPointBase()
        {
        }

        /// <summary>
        /// All naming goes through Init, so this constructor and a later call to Init share one
        /// path.
        /// </summary>
        public DataPointBase(string sname)
        {
            Init(sname);
        }
		public void Init(string sname)
		{
		}

        /// <summary>
        /// previous holds the value, quality and time from before the change, so handlers can
        /// compare old and new.
        /// </summary>
        public void RunOnChange(PointVQT previous, ChangeFlags flags)
        {
        }

		public DataPointBase(string sname, PointType itype, string svalue, int iconf, 
						PointQuality iquality, int isecurity, 
						int ilocked, double timestamp, int flags)
		{
		}

        
        /// <summary>
        /// Virtual so DataPoint can also reset the fields it adds.
        /// </summary>
        public virtual void clear()
        {
        }

        /// <summary>
        /// Virtual so DataPoint can copy its own fields as well as the base ones.
        /// </summary>
        public virtual void copy(DataPointBase src)
        {
        }

        public void setInfo(int iconf, PointQuality iquality, 
                            int isecurity, int ilocked, 
                            double timestamp, int flags)
        {
        }

        public void setInfo(DataPointBase point)
        {
        }

        /// <summary>
        /// Goes with AddChild and RemoveChild, which are private, so the children map is changed
        /// only from inside the class.
        /// </summary>
        public void Reparent(DataPointBase parent)
        {
        }

        void AddChild(DataPointBase d)
        {
        }

        void RemoveChild(DataPointBase d)
        {
        }

        public string getStringValue()
        {
            return null;
        }
        
        public double getDoubleValue()
        {
            return 0;
        }

        public int getIntValue()
        {
            return 0;
        }
        
        /* return true if field typed from value */
        public bool setValueFromString(String value, PointType type)
        {
            return true;
        }

        public void setValueFromString(String value)
        {
        }

        // convert unix time (secs since 1/1/1970) to windows time (secs since 1/1/1900)
        public static double UnixTimeToWindowsTime(double secs)
        {
            return 0;
        }

        // convert unix time to windows double date
        public static double UnixTimeToWindowsTime(int secs, int nsecs)
        {
            return 0;
        }

        // convert windows time to unix time
        public static double WindowsTimeToUnixTime(double wdate)
        {
            return 0;
        }

        // convert windows time to unix time (from 2 fields)
        public static int WindowsTimeToUnixTime(int[] secs_nsecs, double wdate)
        {
            return 0;
        }

        // set point timestamp from windows double date
        public void setTimeStamp(double windowstime)
        {
        }

        // set timestamp from windows date time
        public void setTimeStamp(DateTime datetime)
        {
        }

        public void setTimeStamp()
        {
        }

        public String getQualityString()
        {
            return null;
        }

        public String getDateString()
        {
            return null;
        }

        // given a qualified name, return the unqualified one
        public static String unqualifyName(String pointname)
        {
            return null;
        }

        // qualify a name by a domain
        public static String qualifyName(String domainname, String pointname)
        {
            return null;
        }

        public string Name
        {
            get { return null; }
            private set { }
        }

        public string ParentName
        {
            get { return null; } set { }
        }

        public string BaseName
        {
            get { return null; }
            private set { }
        }
        
        public int Confidence
        {
            get { return 0; }
            set { }
        }

        public PointQuality Quality
        {
            get { return default(PointQuality); }
            set { }
        }

        public int Locked
        {
            get { return 0; }
            set { }
        }

        public int Security
        {
            get { return 0; }
            set { }
        }

        public double Timestamp
        {
            get { return 0; }
            set { }
        }

        public int Flags
        {
            get { return 0; }
            set { }
        }

        public object Value
        {
            get { return null; }
            set { }
        }

        public int IntVal
        {
            get { return 0; }
        }

        public double DblVal
        {
            get { return 0; }
        }

        public string StrVal
        {
            get { return null; }
        }

        public String DomainName
        {
            get { return null; }
            set { }
        }

        public DataDomain Domain
        {
            get { return default(DataDomain); }
            set { }
        }

        public string FullName
        {
            get { return null; }
        }

        public string ShortName
        {
            get { return null; }
            set { }
        }
    }
}
