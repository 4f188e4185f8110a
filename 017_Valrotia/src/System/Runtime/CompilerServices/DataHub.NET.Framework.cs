/*
 * Loads plugin assemblies into an application domain and creates plugin and thread objects by type
 * name, and supplies callback base classes, small value helpers and SQLite data holders for those
 * plugins. AppDomainProxy.Load should come before Instantiate or InstantiateThread, because
 * FindType searches the loaded assembly before the domain's others. The proxy's constructor hooks
 * the domain's and Windows Forms' exception events, and both handlers log through the last plugin
 * Instantiate created. DHCallbackBase and DHMainCallbackBase pair many convenience overloads with
 * virtual core members that return neutral results (null, true, false, 0 or empty arrays) until a
 * subclass overrides them. The SQLite classes only hold data: permission triples, column
 * descriptions and query results with typed accessors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Threading;

#pragma warning disable 1591

namespace System.Runtime.CompilerServices
{
	/// <summary>
	/// The C# compiler marks methods that have a this parameter, their static class and their
	/// assembly with an attribute of exactly this name and namespace, so declaring it here lets the
	/// extension methods below compile where the framework does not supply it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class ExtensionAttribute : Attribute
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ExtensionAttribute()
		{
        }
    }
}
namespace Valrotia
{
    /// <summary>
    /// Derives from MarshalByRefObject, so a caller in another domain gets a proxy and every call
    /// runs in the domain where this object was created.
    /// </summary>
    public class AppDomainProxy : MarshalByRefObject
    {
        /// <summary>
        /// Set only by Load. Until then it is null, and FindType's ?. skips it.
        /// </summary>
        private System.Reflection.Assembly loadedAssembly;

        /// <summary>
        /// Holds the last thread object InstantiateThread created; each later call replaces it.
        /// </summary>
        private ThreadClass threadInstance;

        /// <summary>
        /// The two exception handlers log through this. Until Instantiate has run it is null, and
        /// their ?. drops the message without logging.
        /// </summary>
        private PluginClass pluginInstance;

        /// <summary>
        /// Under .NET remoting, a null lease means the remoted object never expires, so the proxy
        /// is not disconnected after sitting idle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object InitializeLifetimeService()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Evidence Load(string assemblyname)
        {
            // Assembly.Load takes the assembly's display name and loads it into this domain; a
            // name it cannot resolve throws, and loadedAssembly keeps its earlier value.
            this.loadedAssembly = System.Reflection.Assembly.Load(assemblyname);
            return this.loadedAssembly.Evidence;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // Exception.ToString includes the type, message and stack trace, so the log entry
            // carries the whole trace at error level.
            this.pluginInstance?.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_ERROR, e.Exception.ToString());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed as object, so only ToString is used, whatever the thrown
            // object was.
            this.pluginInstance?.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_ERROR, e.ExceptionObject.ToString());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PluginClass Instantiate(string classname)
        {
            // Activator.CreateInstance needs a public parameterless constructor. A type that is
            // not a PluginClass fails the cast with InvalidCastException before the field is
            // changed.
            this.pluginInstance = (PluginClass)Activator.CreateInstance(this.FindType(classname));
            return this.pluginInstance;
        }
        /// <summary>
        /// The thread class needs a public constructor without arguments; its argument is set
        /// afterwards through ThreadClass.Argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThreadClass InstantiateThread(string typename)
        {
            // As in Instantiate, a type that is not a ThreadClass fails the cast with
            // InvalidCastException and leaves threadInstance as it was.
            this.threadInstance = (ThreadClass)Activator.CreateInstance(this.FindType(typename));
            return this.threadInstance;
        }
        /// <summary>
        /// Looks in the loaded plugin assembly first, then in every assembly of this domain. An
        /// unknown name throws TypeLoadException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Type FindType(string typename)
        {
            // First tries the loaded plugin assembly, then Type.GetType, which finds
            // assembly-qualified names or types in the calling assembly and mscorlib.
            Type type = this.loadedAssembly?.GetType(typename) ?? Type.GetType(typename);
            // Once type is set, ?? skips the right-hand GetType, so the first assembly in
            // GetAssemblies order that defines the name wins. For example, a name found by
            // Type.GetType is never looked up here.
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                type = type ?? assembly.GetType(typename);
            }
            if (type == null) {
                throw new TypeLoadException(typename);
            }
            return type;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppDomainProxy()
        {
            // Subscribing in the constructor ties the handlers to the domain that creates the
            // proxy. The events then hold references to this object for as long as the domain and
            // Application keep them.
            AppDomain.CurrentDomain.UnhandledException += this.OnUnhandledException;
            // Application.ThreadException reports exceptions raised on Windows Forms UI threads,
            // which would otherwise go to the default Forms error dialog.
            System.Windows.Forms.Application.ThreadException += this.OnThreadException;
        }
    }
    /// <summary>
    /// IsIndeterminateFloat and IsNumeric are extension methods (their parameter is declared with
    /// this); IsInteger, IsFloat and IsDateTime must be called as static methods.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// IsInteger, IsFloat and IsNumeric only forward to the matching methods of
        /// Valrotia.DataHubAPI.Extensions, so their rules live there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInteger(object obj)
        {
            return Valrotia.DataHubAPI.Extensions.IsInteger(obj);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsFloat(object obj)
        {
            return Valrotia.DataHubAPI.Extensions.IsFloat(obj);
        }
        /// <summary>
        /// A float or double that is not a number or is infinite.
        /// </summary>
        public static bool IsIndeterminateFloat(this object obj)
        {
            // The box must hold exactly a double or a float. A boxed double.PositiveInfinity gives
            // true, 1.5f gives false, and null, an int or a decimal gives false.
            return (obj is double && (double.IsNaN((double)obj) || double.IsInfinity((double)obj)))
                || (obj is float && (float.IsNaN((float)obj) || float.IsInfinity((float)obj)));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNumeric(this object obj)
        {
            return Valrotia.DataHubAPI.Extensions.IsNumeric(obj);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDateTime(object o)
        {
            // A string counts when DateTime.TryParse, which uses the current culture, can read it,
            // so the same string may pass on one machine and fail on another. Null and other types
            // give false.
            return o is DateTime || (o is string && DateTime.TryParse((string)o, out _));
        }
    }
    /// <summary>
    /// A mutable triple naming one permission by category and name, with its value of any type.
    /// </summary>
    public class SQLiteEffectivePermission
    {
        private string categoryName;

        private string permissionName;

        private object permissionValue;

        public string Category
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return categoryName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { categoryName = value; }
        }

        public string Permission
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return permissionName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { permissionName = value; }
        }

        public object Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return permissionValue; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { permissionValue = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLiteEffectivePermission(string category, string permission, object value)
        {
            categoryName = category;
            permissionName = permission;
            permissionValue = value;
        }
    }
    /// <summary>
    /// An ordered list of permission triples; AddPermission does not check for duplicates.
    /// </summary>
    public class SQLitePermissionSet
    {
        public List<SQLiteEffectivePermission> EffectivePermissions;

        /// <summary>
        /// The copy constructor copies this along with the list.
        /// </summary>
        protected int PermissionFlags;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLiteEffectivePermission LookupPermission(string category, string permission)
        {
            // Matching uses string ==, which is ordinal and case-sensitive. List.Find returns the
            // earliest added match, or null when none matches.
            return EffectivePermissions.Find(p => p.Category == category && p.Permission == permission);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPermission(string category, string permission, object value)
        {
            EffectivePermissions.Add(new SQLiteEffectivePermission(category, permission, value));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLitePermissionSet()
        {
            // Starts with an empty list, so LookupPermission gives null and AddPermission can
            // append at once.
            EffectivePermissions = new List<SQLiteEffectivePermission>();
        }
        /// <summary>
        /// Copies the host's permission set, so the caller gets its own list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLitePermissionSet(SQLitePermissionSet source)
            : this()
        {
            // A null source leaves an empty list and PermissionFlags at 0.
            if (source != null) {
                // AddRange copies references, so both sets share the same
                // SQLiteEffectivePermission objects: setting Value on an entry through one set
                // shows in the other, while adding or removing entries does not.
                EffectivePermissions.AddRange(source.EffectivePermissions);
                PermissionFlags = source.PermissionFlags;
            }
        }
    }
    /// <summary>
    /// Plain description of one table column, with public fields set by whoever fills it; nothing
    /// here checks them.
    /// </summary>
    public class SQLiteTableColumn
    {
        public string DatabaseName;

        public string ColumnName;

        public string TableName;

        public string TypeName;

        public string CollationSequence;

        public bool IsPrimaryKey;

        public bool IsAutoIncrement;

        public bool IsNotNull;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLiteTableColumn()
        {
        }
    }
    /// <summary>
    /// NRows and NCols are stored values. The accessors below index Rows and ColumnNames directly
    /// and never read these counts.
    /// </summary>
    public class SQLiteResultSet
    {
        public int NRows;

        public int NCols;

        public int ErrorCode;

        public int LastInsertRowID;

        public string ErrorMessage;

        public string[] ColumnNames;

        public string[] ColumnTypeNames;

        public List<object[]> Rows;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetRowCol(int row, int col)
        {
            // Both indices are zero-based, row first. A bad row throws ArgumentOutOfRangeException
            // from the List, and a bad column throws IndexOutOfRangeException from the array.
            return Rows[row][col];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetRowCol(int row, string col)
        {
            // Array.IndexOf matches names exactly, case included, unlike GetColumnIndex. A missing
            // name yields -1, and indexing with it throws IndexOutOfRangeException.
            return Rows[row][Array.IndexOf(ColumnNames, col)];
        }
        /// <summary>
        /// The column's position in ColumnNames (case ignored), -1 when there is no such column.
        /// </summary>
        public int GetColumnIndex(string name)
        {
            // The first match wins when names repeat. For example, with ColumnNames {"Id",
            // "Name"}, "name" gives 1 and "Age" gives -1.
            return Array.FindIndex(ColumnNames, c => string.Equals(c, name, StringComparison.OrdinalIgnoreCase));
        }
        /// <summary>
        /// The named column's value in the row as T (a null value gives T's default).
        /// </summary>
        public T GetColumnValue<T>(object[] row, string name)
        {
            // The row comes from the caller, not from Rows by position. An unknown name gives
            // index -1, which throws IndexOutOfRangeException here.
            object value = row[GetColumnIndex(name)];
            // DBNull.Value counts as null too, so SQL NULLs also come back as default(T), for
            // example 0 for int.
            if (value == null || value is DBNull)
                return default(T);
            // A value already of type T is unboxed directly. Otherwise Convert.ChangeType converts
            // with the invariant culture, so a boxed long 5 read as int gives 5, and the string
            // "3.5" read as double gives 3.5 whatever the machine's decimal separator.
            return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLiteResultSet()
        {
        }
    }
    /// <summary>
    /// Query returns null and Close does nothing in this class. Because Dispose calls the virtual
    /// Close, a subclass's Close is what runs at the end of a using block.
    /// </summary>
    public class SQLiteDatabaseBase : IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual SQLiteResultSet Query(string sqlquery)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Close()
        {
        }
        /// <summary>
        /// Closes the database, so it can be held in a using block.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLiteDatabaseBase()
        {
        }
    }
    /// <summary>
    /// Each convenience overload below ends in one of the virtual core members later in the class,
    /// so a subclass only overrides those core members to connect them all to the host.
    /// </summary>
    public class DHCallbackBase : MarshalByRefObject, DHThreadCallbackInterface, IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object InitializeLifetimeService()
        {
            // A null lease keeps this remoted callback alive without lease renewal, as in
            // AppDomainProxy.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint RegisterPoint(string name)
        {
            // The cast picks the (string, PointRegister) overload over (string, string). A value
            // of 0 sets no registration flag bits.
            return this.RegisterPoint(name, (PointRegister)0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint RegisterPoint(string domain, string name, PointRegister flags)
        {
            // DataPointBase.qualifyName builds the full point name from domain and name, which
            // then goes to the core RegisterPoint.
            return this.RegisterPoint(DataPointBase.qualifyName(domain, name), flags);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint RegisterPoint(string domain, string name)
        {
            return this.RegisterPoint(domain, name, (PointRegister)0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint UnregisterPoint(string name)
        {
            // Unregistering goes through the same core RegisterPoint with the UNREGISTER flag, so
            // one override handles both directions.
            return this.RegisterPoint(name, PointRegister.UNREGISTER);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint UnregisterPoint(string domain, string name)
        {
            return this.UnregisterPoint(DataPointBase.qualifyName(domain, name));
        }
        /// <summary>
        /// Registers each name in turn; the result has one point per name, in the same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DataPoint[] RegisterPoints(string[] names, PointRegister flags)
        {
            // An empty names array gives an empty result; a null one throws ArgumentNullException
            // from Array.ConvertAll.
            return Array.ConvertAll(names, name => this.RegisterPoint(name, flags));
        }
        /// <summary>
        /// Reads the point's current value, quality and time from the host; null when the host
        /// has no such point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint LookupPoint(string name)
        {
            // Passes no cache to ReadPoint, so the result is not kept in any PointCache.
            return this.ReadPoint(name, null);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint[] ReadPoints(string[] names, bool toCache)
        {
            // Wraps each name in a new DataPoint and hands the array to the virtual
            // ReadPoints(DataPoint[]), which returns null in this class.
            return this.ReadPoints(Array.ConvertAll(names, name => new DataPoint(name)));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WritePoint(string pointname, object value, PointQuality quality, double timestamp)
        {
            // Passes PointVQTFlags.VQT, no PointWrite bits and sync false to the core WritePoint.
            return this.WritePoint(pointname, value, quality, timestamp, PointVQTFlags.VQT, (PointWrite)0, false);
        }
        /// <summary>
        /// Writes the value with good quality, stamped now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WritePoint(string pointname, object value)
        {
            // ToOADate gives an OLE Automation date as a double, whole days plus the time of day
            // as a fraction, so noon UTC ends in .5.
            return this.WritePoint(pointname, value, PointQuality.GOOD, DateTime.UtcNow.ToOADate());
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WritePoints(PointVQT[] vqt, PointWrite writeflags)
        {
            // Both WritePoints overloads end in the core WritePoints with sync false.
            return this.WritePoints(vqt, writeflags, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WritePoints(PointVQT[] vqt)
        {
            return this.WritePoints(vqt, (PointWrite)0);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint CreateDataPoint(string name)
        {
            return new DataPoint(name);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataDomain CreateDataDomain()
        {
            return new DataDomain();
        }
        /// <summary>
        /// The new array's elements are all null, and a negative count throws OverflowException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataPoint[] CreateDataPointArray(int count)
        {
            return new DataPoint[count];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataDomain[] CreateDataDomainArray(int count)
        {
            return new DataDomain[count];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DataHubLog(LogFacility facility, LogLevel severity, string message)
        {
            // Casting the enums to int selects the virtual DataHubLog(int, int, string), where
            // every log overload in this class ends.
            return this.DataHubLog((int)facility, (int)severity, message);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DataHubLog(string message)
        {
            // Logs at information level in the general facility.
            return this.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_INFO, message);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RegisterDomain(string domain, DomainRegister flags)
        {
            // Registers without sync, unlike DataHubCommand(string), which passes sync true.
            return this.RegisterDomain(domain, flags, false);
        }
        /// <summary>
        /// Reports every point of the domain, now and as they come.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RegisterDomain(string domain)
        {
            // ALL and FUTURE are combined bitwise, so both flags reach the core RegisterDomain.
            return this.RegisterDomain(domain, DomainRegister.ALL | DomainRegister.FUTURE);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CreatePoint(string fullname)
        {
            return this.CreatePoint(fullname, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string DataHubCommand(string message)
        {
            // Passes sync true, unlike the other short overloads in this class, which pass false.
            return this.DataHubCommand(message, true);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GammaEval(string command)
        {
            // Evaluates with GammaVerbosity.SILENT.
            return this.GammaEval(command, GammaVerbosity.SILENT);
        }
        /// <summary>
        /// Fetches the domains that match the pattern and brings the model's domain table up to
        /// date with them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataDomain[] RefreshDomainInfo(string pattern, DataModelBase model)
        {
            DataDomain[] domains = this.GetDomains(pattern);
            // The model is updated only when both the domains and the model are present. In this
            // class GetDomains returns null, so nothing changes until it is overridden.
            if (domains != null && model != null) {
                model.UpdateDomains(domains);
            }
            return domains;
        }
        /// <summary>
        /// The historian queries go to the host's HistoryQuery as a query kind followed by its
        /// arguments, times in UNIX seconds. A double start time is a Windows (OLE automation) date
        /// in UTC, as its callers give it (QuickTrend, OPC UA, the historian commands).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HistoryBuffer HistorianQueryRaw(string pointname, DateTime starttime, double duration_secs, bool outerbounds)
        {
            // ToUniversalTime treats a DateTime of Local or Unspecified kind as local time and
            // leaves a Utc one unchanged, so an Unspecified value is shifted by the machine's UTC
            // offset.
            return this.HistorianQueryRaw(pointname, starttime.ToUniversalTime().ToOADate(), duration_secs, outerbounds);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HistoryBuffer HistorianQueryRaw(string pointname, double starttime, double duration_secs, bool outerbounds)
        {
            // The count passed first always equals the array's length: 5 here, 6 for Statistic and
            // 5 for Interpolated. outerbounds travels as "1" or "0".
            return this.HistoryQuery(5, new string[] { "Raw", pointname, U(starttime), R(duration_secs), outerbounds ? "1" : "0" });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HistoryBuffer HistorianQueryStatistic(string statname, string pointname, double starttime, double duration_secs, double calculationPeriod)
        {
            return this.HistoryQuery(6, new string[] { "Statistic", statname, pointname, U(starttime), R(duration_secs), R(calculationPeriod) });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HistoryBuffer HistorianQueryInterpolated(string pointname, double starttime, double duration_secs, double calculationPeriod)
        {
            return this.HistoryQuery(5, new string[] { "Interpolated", pointname, U(starttime), R(duration_secs), R(calculationPeriod) });
        }
        /// <summary>
        /// The round-trip "R" format keeps every digit needed to parse the double back, and the
        /// invariant culture always uses '.' as the decimal separator, so 3600.5 becomes "3600.5"
        /// on any machine.
        /// </summary>
        private static string R(double d)
        {
            return d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }
        private static string U(double windowstime)
        {
            // Fractional seconds survive, because the converted double is formatted with R rather
            // than rounded to whole seconds.
            return R(DataPointBase.WindowsTimeToUnixTime(windowstime));
        }
        /// <summary>
        /// Sets the quality of every point in the domain; the host's bridge does the work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ResetAllQualities(string domain, PointQuality quality, bool isSlave, bool force)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Translate(string english)
        {
            // Looks the text up with no domain and falls back to the English text itself when the
            // lookup gives null, as it always does in this class.
            return this.I18NLookup(null, english) ?? english;
        }
        public string HKCURegistryKey
        {
            // Both properties give the same subkey path; the names only say which hive, current
            // user or local machine, it is read under.
            get { return "Software\\Valrotia\\DataHub"; }
        }
        public string HKLMRegistryKey
        {
            get { return "Software\\Valrotia\\DataHub"; }
        }
        /// <summary>
        /// The queue members report 0 and ignore new depths here; they only mean something once a
        /// subclass overrides them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetPointQueueDepth()
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetPointQueueDepth(int depth)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetPointQueueCount()
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int GetPointPendingCount()
        {
            return 0;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DataPoint ReadPoint(string fullname, PointCache<DataPoint> cache)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DataPoint RegisterPoint(string fullname, PointRegister flags)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WritePoint(string pointname, object value, PointQuality quality, double timestamp, PointVQTFlags vqtflags, PointWrite writeflags, bool sync)
        {
            // Does nothing and reports success, so every WritePoint overload returns true until
            // this is overridden.
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WritePoints(PointVQT[] vqt, PointWrite writeflags, bool sync)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SelfTerminate()
        {
            return true;
        }
        /// <summary>
        /// Asks the hub's licence server for a licence of the type; with no server none is
        /// granted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool AcquireLicense(string licenseType)
        {
            return false;
        }
        /// <summary>
        /// Link licences are licences of the type, count of them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool AcquireLinkLicenses(string licenseType, int count)
        {
            // Stops at the first refusal and returns false, and licences acquired before it stay
            // acquired. A count of 0 or less returns true without asking. In this class
            // AcquireLicense always refuses, so any count of 1 or more gives false on the first
            // try.
            for (int i = 0; i < count; i++)
                if (!AcquireLicense(licenseType))
                    return false;
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void ReleaseLinkLicenses(string licenseType, int count)
        {
        }
        /// <summary>
        /// Runs one delivery the host holds for the thread, waiting up to timeoutMs: 1 when one
        /// ran, 0 when none came, -1 when the thread is to stop. Without a host nothing comes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual int ProcessOneEvent(int timeoutMs)
        {
            return 0;
        }
        /// <summary>
        /// Runs argv on the thread labelled threadLabel of the named plugin and returns its reply;
        /// null when there is no such thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string CallPluginThread(string pluginName, string threadLabel, string[] argv)
        {
            return null;
        }
        /// <summary>
        /// The error number of the last failed native call on this thread (a socket or TLS call).
        /// </summary>
        public static int Errno()
        {
            // Marshal.GetLastWin32Error returns the error saved by the last platform-invoke call
            // declared with SetLastError = true on the calling thread.
            return System.Runtime.InteropServices.Marshal.GetLastWin32Error();
        }
        /// <summary>
        /// The hub's client connections (TCP, WebSocket, tunnels); none when the hub has no
        /// network clients.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DataHubClientInfo[] GetAllClientInfo()
        {
            // Returns an empty array rather than null, so callers can loop over the result without
            // a null check; GetTunnelInfo does the same.
            return new DataHubClientInfo[0];
        }
        /// <summary>
        /// The hub's tunnels, each as its fields, the name first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string[][] GetTunnelInfo()
        {
            return new string[0][];
        }
        /// <summary>
        /// Calls a function of the plugin that serves the client connection, named by its
        /// plugin address.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object CallPluginThreadFunction(DataHubClientInfo target, string function, bool force, string[] args)
        {
            // The address becomes upper-case hex with no leading zeros and a 0x prefix, so 6699
            // becomes "0x1A2B". nargs is args.Length, and a null args throws
            // NullReferenceException before PluginCall is reached.
            return this.PluginCall("0x" + target.PluginAddress.ToUInt64().ToString("X"), function, force, args.Length, args);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool RegisterDomain(string domain, DomainRegister flags, bool sync)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DataPoint[] ReadPoints(DataPoint[] points)
        {
            return null;
        }
        /// <summary>
        /// Asks for (or stops) the metadata changes of the thread's points; the hub delivers them
        /// through the thread's OnMetadataChange.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool RegisterMetadataChange(bool register)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool CreatePoint(string fullname, bool sync)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool BlockPointChanges(bool blocked)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool DataHubLog(int facility, int severity, string message)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string DataHubCommand(string message, bool sync)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DataDomain[] GetDomains(string pattern)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual DataPoint[] GetChildren(string parent, string pattern, bool recursive)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GammaEval(string command, GammaVerbosity verbosity)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual object PluginCall(string plugin_name, string function_name, bool forceExecution, int nargs, string[] args)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual HistoryBuffer HistoryQuery(int nargs, string[] args)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ReadStatusInt(string basename, string name, out long value, out PointQuality quality)
        {
            // The ReadStatus defaults report success while giving zero, or null for strings, and
            // the PointQuality enum's zero value.
            value = 0;
            quality = default(PointQuality);
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ReadStatusReal(string basename, string name, out double value, out PointQuality quality)
        {
            value = 0.0;
            quality = default(PointQuality);
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ReadStatusString(string basename, string name, out string value, out PointQuality quality)
        {
            value = null;
            quality = default(PointQuality);
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WriteStatus(string basename, string name, object value, PointQuality quality)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WriteStatusInt(string basename, string name, long value, PointQuality quality)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WriteStatusReal(string basename, string name, double value, PointQuality quality)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WriteStatusString(string basename, string name, string value, PointQuality quality)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string I18NLookup(string domain, string key)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetStatus(string value)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetDescription(string value)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetLabel(string value)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetTypeName(string value)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetStatus()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetDescription()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetLabel()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetTypeName()
        {
            return null;
        }
        /// <summary>
        /// Both Dispose methods do nothing in this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Dispose(bool disposing)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHCallbackBase()
        {
        }
    }
    /// <summary>
    /// The main-callback counterpart of DHCallbackBase. Every member is a virtual default that
    /// creates nothing and returns null, true, false or an empty array until a subclass overrides
    /// it.
    /// </summary>
    public class DHMainCallbackBase : MarshalByRefObject, DHMainCallbackInterface
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual ThreadClass InstantiateThread(string classname, object arg)
        {
            // Returns null here, so no thread object is created without an override.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void TerminateThread(ThreadClass thread)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool DataHubLog(int facility, int severity, string message)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ReadStatusInt(string basename, string name, out long value, out PointQuality quality)
        {
            value = 0;
            quality = default(PointQuality);
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ReadStatusReal(string basename, string name, out double value, out PointQuality quality)
        {
            value = 0.0;
            quality = default(PointQuality);
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool ReadStatusString(string basename, string name, out string value, out PointQuality quality)
        {
            value = null;
            quality = default(PointQuality);
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WriteStatus(string basename, string name, object value, PointQuality quality)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WriteStatusInt(string basename, string name, long value, PointQuality quality)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WriteStatusReal(string basename, string name, double value, PointQuality quality)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool WriteStatusString(string basename, string name, string value, PointQuality quality)
        {
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual SQLiteDatabaseBase OpenSettingsDatabase()
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual SQLiteDatabaseBase OpenSQLiteDatabase(string filename)
        {
            return null;
        }
        /// <summary>
        /// The hub's licence table; null when the hub has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual LicenseInfo GetLicenseInfo()
        {
            return null;
        }
        /// <summary>
        /// The licence codes switched off in the hub's feature settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string[] GetDisabledLicenseCodes(out string message)
        {
            message = null;
            // Returns no codes and no message, so nothing counts as disabled by default.
            return new string[0];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool IsCloudConfiguration()
        {
            return false;
        }
        /// <summary>
        /// Installs the hub's newest version from the file server, which stops the hub; false
        /// with the reason when it cannot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool DoFileServerUpdate(out string message)
        {
            message = null;
            // Does nothing and returns false with a null message; DoRestartDataHub behaves the
            // same way.
            return false;
        }
        /// <summary>
        /// Restarts the hub; false with the reason when it cannot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool DoRestartDataHub(out string message)
        {
            message = null;
            return false;
        }
        /// <summary>
        /// One of the hub's application settings by name; null when it has no such setting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual object GetSetting(string name)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool Authenticate(string username, string password_hash)
        {
            // Returns true here whatever the arguments; only an override decides.
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual SQLitePermissionSet GetEffectivePermissions(string username)
        {
            // Returns null; the SQLitePermissionSet copy constructor turns a null source into an
            // empty set.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddDataHubCommand(string name, int minargs, int maxargs, string description, uint auth_flags)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string I18NLookup(string domain, string key)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string DataHubCommand(string command)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool SetScriptFiles(ScriptSpecification[] scriptSpecs)
        {
            // Returns false here; the script specifications are ignored.
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DHMainCallbackBase()
        {
        }
    }
}
#pragma warning restore 1591
