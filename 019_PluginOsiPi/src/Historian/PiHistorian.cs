using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using DataHubPlugin;
using OSIsoft.PIDevClub.PIWebApiClient;
using OSIsoft.PIDevClub.PIWebApiClient.Model;
using Valrotia;
using Valrotia.Historian;
using System.Collections;
using System.Globalization;
using System.Linq;

namespace Plugin_OsiPi.Historian
{
    /// <summary>
    /// The DataHub supports creating connections that insert or query data using
    /// an OSIsoft PI Historian using the IHistorian interface. Using this interface
    /// the PI Connection supports the logging of DataHub data to any BFAPI
    /// node within a PI Historian.
    /// </summary>
    /// <remarks>
    /// To use it, select the PI Plugin when configuring a new connection to the DataHub.
    /// All information for configuring the plugin is on the second page of the new
    /// connection dialog page.
    /// </remarks>
    [HistorianAttribute(Id = "PiHistorian", Name = "OSIsoft PI", IsForwardingSource = false, LicenseKey = "PI")]
    public class PiHistorian : global::Valrotia.Historian.Historian, IHistorian
    {
        #region IHistorian Member Functions

        /// <summary>
        /// Leaves the instance unconnected; Initialize fills these fields on its first successful
        /// run.
        /// </summary>
        public PiHistorian() : base()
        {
            PiClient = null;
            PiServer = null;
            AllPoints = null;
            IsInitialized = false;
            CertificateAppName = null;
        }

        /// <summary>Cretes the connection for the DataHub</summary>
        /// <param name="owner">Parent thread for the connection</param>
        /// <returns>Created connection object</returns>
        public static IHistorianConnection CreateConnection(ThreadClass owner)
        {
            // Only the configuration object is created here. No connection to PI is made until
            // Initialize runs.
            PiConnectionConfig connection = new PiConnectionConfig();
            connection.Thread = owner;
            return connection;
        }

        /// <summary>
        /// Creates the database the DataHub is to historize into.
        /// </summary>
        /// <param name="databaseName">Name the database</param>
        /// <param name="retentionPeriod">How long to keep data in the database</param>
        /// <returns>False if creation failed</returns>
        public async Task<bool> CreateDatabase(string databaseName, TimeSpan retentionPeriod)
        {
            // Reports success without doing anything, because the PI data server is chosen by name
            // in Initialize instead.
            return true;
        }

        /// <summary>
        /// Creates a simple error message with all of the exceptions in the
        /// exception stack.
        /// </summary>
        /// <param name="ex">Exception to convert to messages</param>
        /// <returns>String containing exception messages</returns>
        private String ExceptionMessage(Exception ex)
        {
            // Joins the whole inner-exception chain into one line, outermost message first, for
            // example "A: B: C".
            String message = ex.Message;
            Exception inner = ex.InnerException;
            while (inner != null)
            {
                message += ": " + inner.Message;
                inner = inner.InnerException;
            }
            return message;
        }

        /// <summary>
        /// Initialize the connection to PI
        /// </summary>
        public void Initialize()
        {
            // The lock serialises initialisation between logging threads. IsInitialized is set
            // only after every step succeeds, so a failed attempt is tried again on the next call.
            lock (this)
            {
                if (!IsInitialized)
                {
                    // Since we use multi-threaded logging we must use a lock when logging to PI
                    try
                    {
                        String server = Settings.GetString("Address");
                        String dataServer = Settings.GetString("DataServer");
                        String username = Settings.GetString("Username");
                        String password = Settings.GetPasswordString("Password");
                        // A value of zero or less keeps the default page size of 100000.
                        int maxPoints = Convert.ToInt32(Settings.GetInt("MaxPointsPerRead"));
                        if (maxPoints > 0)
                            MaxValuesPerQuery = maxPoints;

                        // Create the connection
                        AllPoints = new Dictionary<String, PIPoint>();
                        // Empty credentials become null rather than empty strings.
                        PiClient = new PIWebApiClient(server,
                            false,
                            String.IsNullOrEmpty(username) ? null : username,
                            String.IsNullOrEmpty(password) ? null : password);
                        // The validator is keyed by a fresh GUID name, so each connection
                        // registers and later removes only its own entry.
                        CertificateAppName = $"OSIPI-{Guid.NewGuid()}";
                        // Matches any URL that starts with the configured address. A certificate
                        // is accepted only when it has no SSL policy errors.
                        CertificateHelper.AddCertificateValidator(CertificateAppName, server + @".*", (object origin, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors) =>
                        {
                            return sslPolicyErrors == SslPolicyErrors.None;
                        });
                        // Lets the validator be unregistered when the owning thread shuts down.
                        Owner.IsTerminating += Owner_IsTerminating;
                        PIItemsDataServer servers = PiClient.DataServer.List(null, null);
                        // The data server name must match exactly, including case. When it
                        // doesn't, the exception below lists the names that are available.
                        PiServer = servers.Items.FirstOrDefault(x => x.Name == dataServer);
                        if (PiServer == null)
                        {
                            String serverNames = String.Join(", ", servers.Items.Select(x => x.Name));
                            throw new ArgumentException("No data server named " + dataServer + ".  Available servers are " + serverNames);
                        }

                        // Let's create/look up all the points we know about.  This will make searching much faster
                        foreach (var point in Owner.ReadPoints(Settings.Points.ToArray(), true))
                        {
                            // A point that cannot be found or created is left out of the cache, so
                            // PointId tries it again on first use.
                            PIPoint PiPoint = GetOrCreatePoint(PiClient, PiServer, point);
                            if (PiPoint != null)
                                AllPoints.Add(point.FullName, PiPoint);
                        }

                        // Finished
                        IsInitialized = true;
                    }
                    catch (Exception ex)
                    {
                        // The exception is swallowed and IsInitialized stays false. Until a later
                        // call succeeds, PointId returns null and every query returns null or 0.
                        Log(LogLevel.Error, "Failed to initialize connection: {0}", ExceptionMessage(ex));
                    }
                }
            }
        }

        private void Owner_IsTerminating(global::Valrotia.ThreadClass sender)
        {
            // Removes the validator that Initialize registered under this name.
            CertificateHelper.RemoveCertificateValidator(CertificateAppName);
        }

        /// <summary>
        /// Converts a DataHub point to a PI point type.
        /// </summary>
        /// <param name="point">DataHub point to convert</param>
        /// <returns>PI Point Type string</returns>
        private String GetPointType(DataPoint point)
        {
            // String is the fallback type. VT_BSTR below keeps it unchanged.
            String pointType = "String";
            switch ((VariantType)point.CanonicalType)
            {
                case VariantType.VT_BOOL:
                    pointType = "Digital";
                    break;
                case VariantType.VT_R4:
                    pointType = "Float32";
                    break;
                case VariantType.VT_UI1:
                case VariantType.VT_I1: 
                case VariantType.VT_I2:
                case VariantType.VT_UI2:
                    pointType = "Int16";
                    break;
                case VariantType.VT_R8:
                    pointType = "Float64";
                    break;
                case VariantType.VT_DATE:
                    pointType = "Timestamp";
                    break;
                case VariantType.VT_BSTR:
                                            break;
                case VariantType.VT_INT:
                case VariantType.VT_UINT:
                case VariantType.VT_ERROR:
                case VariantType.VT_CLSID:
                case VariantType.VT_DECIMAL:
                case VariantType.VT_FILETIME:
                case VariantType.VT_UI4:
                case VariantType.VT_I4:
                case VariantType.VT_I8:
                case VariantType.VT_UI8:
                    pointType = "Int32";
                    break;
                case VariantType.VT_BLOB:
                    pointType = "Blob";
                    break;
                default:
                    // Types not listed above are mapped from the DataHub value type instead.
                    // Booleans that arrive here become Int32, not Digital.
                    switch (point.ValueType)
                    {
                        case PointType.Float:
                            pointType = "Float64";
                            break;
                        case PointType.Boolean:
                            pointType = "Int32";
                            break;
                        default:
                            pointType = "String";
                            break;
                    }
                    break;
            }
            return pointType;
        }

        /// <summary>
        /// Gets the PI point for the DataHub point.  If the point cannot be found,
        /// we create it.  Use only off of the constructor or Log() to avoid 
        /// deadlocking.
        /// </summary>
        /// <param name="client">The PI Web API client</param>
        /// <param name="server">The PI Server</param>
        /// <param name="point">The DataHub point to get</param>
        /// <returns></returns>
        private PIPoint GetOrCreatePoint(PIWebApiClient client, PIDataServer server, DataPoint point)
        {
            PIPoint PiPoint = null;
            try
            {
                // Looks the point up by its full name on the data server. The first match wins.
                var points = client.DataServer.GetPoints(server.WebId, null, point.FullName, null, null, null);
                PiPoint = points.Items.FirstOrDefault();
                // A read-only owner never creates points. It can only find points that already
                // exist.
                if (point != null && PiPoint == null && !IsReadOnly)
                {
                    // New points use the classic point class and display 5 significant digits,
                    // which is what the negative DisplayDigits value requests.
                    PiPoint = new PIPoint()
                    {
                        Name = point.FullName,
                        PointType = GetPointType(point),
                        PointClass = "classic",
                        DisplayDigits = -5
                    };
                    if (point.MetaInfo != null)
                    {
                        // We could be smarter about figuring out how many significant digits
                        // based on the EuLow and EuHigh settings, but I think just setting
                        // it to 5 is better than defaulting to zero until we can find a
                        // better formula.
                        if (!String.IsNullOrEmpty(point.MetaInfo.Eu))
                            PiPoint.EngineeringUnits = point.MetaInfo.Eu;
                        // Span and Zero are set only for a non-empty range. For example, EuLow 0
                        // and EuHigh 200 give Zero 0 and Span 200.
                        if (point.MetaInfo.EuLow != point.MetaInfo.EuHigh)
                        {
                            PiPoint.Span = point.MetaInfo.EuHigh - point.MetaInfo.EuLow;
                            PiPoint.Zero = point.MetaInfo.EuLow;
                        }
                        if (!String.IsNullOrEmpty(point.MetaInfo.Description))
                            PiPoint.Descriptor = point.MetaInfo.Description;
                    }
                    client.DataServer.CreatePoint(server.WebId, PiPoint, null);
                    // Reads the point back by path, for example \\Server\Tag.A, to get the
                    // server-assigned WebId that the created object lacks.
                    PiPoint = client.Point.GetByPath($@"\\{server.Name}\{point.FullName}",null, null);
                }
                // Returns null, and logs a warning, when the point neither exists nor could be
                // created. A read-only owner with an unknown point also ends here.
                if (PiPoint == null)
                    Log(Valrotia.LogLevel.Warning, "Could not create or locate point {0}", point.FullName);
            }
            catch (Exception ex)
            {
                Log(Valrotia.LogLevel.Error, "Could not find or create point: {0}: {1}", point.FullName, ExceptionMessage(ex));
            }
            return PiPoint;
        }

        /// <summary>
        /// Constructs a list of all point names by locating the element required for
        /// the PI Plugin
        /// </summary>
        /// <returns></returns>
        private String[] GetAllPointNames()
        {
            String elementPath = @"\PIUserDatabase\DataPid";
            String databaseName = "PIUserDatabase";

            // Get a list of all PI Point attributes from all elements rooted at the specified element.
            List<String> points = new List<string>();

            // Before we try to get the element by path and then search, let's make
            // sure the PIUser database even exists.  If it doesn't, the PIWebApi
            // will throw an exception that breaks this thread.
            PIItemsAssetServer servers = PiClient.AssetServer.List(null, null);
            // Only the first asset server is searched for the database.
            PIAssetDatabase database = PiClient.AssetServer.GetDatabases(servers.Items[0].WebId, null, null).Items.FirstOrDefault(x => x.Name == databaseName);
            if (database == null)
            {
                Log(Valrotia.LogLevel.Error, "Could not find asset database named {0}", databaseName);
                return points.ToArray();
            }

            // Make sure the path is fully qualified with the data server
            String server = PiServer.Name;
            // Prefixes the data server name. For example, \PIUserDatabase\DataPid on server S
            // becomes \\S\PIUserDatabase\DataPid.
            if (!elementPath.StartsWith(@"\\"))
            {
                String slash = elementPath.StartsWith(@"\") ? "" : @"\";
                elementPath = @"\\" + server + slash + elementPath;
            }
            var element = PiClient.Element.GetByPath(elementPath, null, null);
            if (element != null)
            {
                int maxItemsForFetch = 1000;    // Don't increase this value - It seems to break the queries between releases

                // Get the PI Points
                PIItemsAttribute attributes;
                bool? searchFullHierarchy = true;
                do
                {
                    // Uses the number of names collected so far as the start index for the next
                    // page.
                    attributes = PiClient.Element.GetAttributes(element.WebId, null, maxItemsForFetch, null, searchFullHierarchy, null, null, null, null, null, points.Count, null, null, null, null, null);
                    if (attributes != null)
                    {
                        // Keeps only attributes backed by a PI Point data reference, matched
                        // regardless of case.
                        var subset = attributes.Items.Where(x => x.DataReferencePlugIn.Equals("PI Point", StringComparison.InvariantCultureIgnoreCase)).Select(x => x.Name).ToArray();
                        points.AddRange(subset);
                    }
                }
                while (attributes != null && attributes.Items?.Count == maxItemsForFetch);

                // Tags that are on the PI Buffer Subsystem may not be visible to the PI Web Api.  A way to
                // correct the issue is to execute an ad-hoc query against the tags prior to querying for them.
                // This causes the points to be registered with the PI Server and visible to PI Web Api. 
                // (from stackoverflow question 49272606)
                PiClient.StreamSet.GetRecorded(element.WebId, null, null, null, null, null, 1000, null, true, null, null, null, null, null, null, null, null, null);
                PiClient.StreamSet.GetRecordedAdHoc(attributes.Items.Select(x => x.WebId).ToList(), null, null, null, null, 1000, null, null, null, null, null, null);
            }

            return points.ToArray();
        }

        /// <summary>
        /// Historize got a query.  Decode it and process it accordingly.
        /// </summary>
        /// <param name="args">Name and arguments of query</param>
        /// <returns></returns>
        public HistoryBuffer Query(String[] args)
        {
            HistoryBuffer series = null;

            // Most queries will receive query arguments as name, topicName UnixStartTime DurationInSeconds AggregateType Resolution, eg:
            //    InterpolatedTest.A1 PeriodicInterpolator 1505430614.41 3636 4 5000
            String pointName = args[0];
            String aggregateType = args[1];
            bool hadera = false;
            // The number is parsed with the invariant culture, so a value such as 1505430614.41
            // always uses a period as the decimal separator.
            double unixStart = double.Parse(args[2], CultureInfo.InvariantCulture);
            double durationInSeconds = double.Parse(args[3], CultureInfo.InvariantCulture);
            // This is the default resolution, 1/100 of the duration: 3636 s gives 36.36 s. Both
            // interpolating branches replace it with args[4].
            double resolutionInSeconds = durationInSeconds / 100.0;
            String aggregateParam = null;
            // Converts Unix seconds to an OLE date, then marks the result as UTC so that the "O"
            // format writes it as UTC.
            DateTime start = DateTime.FromOADate(DataPoint.UnixTimeToWindowsTime(unixStart));
            start = DateTime.SpecifyKind(start, DateTimeKind.Utc);
            // A negative duration means "from start until now".
            DateTime end = durationInSeconds < 0 ? DateTime.Now.ToUniversalTime() : start + TimeSpan.FromSeconds(durationInSeconds);
            end = DateTime.SpecifyKind(end, DateTimeKind.Utc);
            if (aggregateType == "StatisticalInterpolator")
            {
                resolutionInSeconds = double.Parse(args[4]);
                aggregateParam = args.Length > 5 ? args[5] : "";
                // The seventh argument is optional. When it is missing, bounding values are
                // requested.
                hadera = args.Length > 6 ? int.Parse(args[6]) != 0 : true;
                TimeSpan resolution = TimeSpan.FromSeconds(resolutionInSeconds);
                // In this branch args[5] names the aggregate, for example MinMax or Count.
                series = Query(pointName, start, end, aggregateParam, resolution);
            }
            else if (aggregateType == "PeriodicInterpolator")
            {
                resolutionInSeconds = double.Parse(args[4]);
                series = Query(pointName, start, end, TimeSpan.FromSeconds(resolutionInSeconds));
            }
            else if (aggregateType == "NoInterpolator")
            {
                // Note: "" and null are the same, so we are just using one
                aggregateType = null;
                hadera = int.Parse(args[4]) != 0;
                series = Query(pointName, start, end, hadera);
            }
            else
            {
                // Unrecognised aggregate types fall back to a raw recorded read without bounding
                // values.
                hadera = false;
                series = Query(pointName, start, end, hadera);
            }
            // Out-of-order data is only logged here. The series is still returned.
            if (series != null && !series.TimeIsIncreasing())
            {
                // We need to know why data points are in the wrong order
                Log(Valrotia.LogLevel.Warning, "Query returned data that is not in increasing time order: point = {0}, aggregation = {1}", pointName, aggregateType);
            }
            return series;
        }

        /// <summary>
        /// Looks up a point id in our cache of PIPoint info.  If not found, we
        /// create the point.
        /// </summary>
        /// <param name="pointName">Name of the point to lookup</param>
        /// <returns>WebId of the PI point or null if failed</returns>
        private String PointId(String pointName)
        {
            String id = null;
            // Before initialisation succeeds, every lookup returns null without contacting PI.
            if (IsInitialized)
            {
                PIPoint PiPoint;
                bool cached;
                lock (AllPoints)
                    cached = AllPoints.TryGetValue(pointName, out PiPoint);
                if (!cached)
                {
                    // The point wasn't found, let's see if this is a point that
                    // hasn't been created in the point source
                    var dpoint = Owner.LookupOrCreatePoint(pointName);
                    if (dpoint != null)
                    {
                        PiPoint = GetOrCreatePoint(PiClient, PiServer, dpoint);
                        // Only successful lookups are cached, so failures are retried on every
                        // call.
                        if (PiPoint != null)
                            lock (AllPoints)
                                AllPoints[pointName] = PiPoint;
                    }
                }
                if (PiPoint != null)
                    id = PiPoint.WebId;
                else
                    Log(Valrotia.LogLevel.Warning, "Could not find a WebId for point: {0}", pointName);
            }
            return id;
        }

        /// <summary>
        /// Converts a PI value to a History value
        /// </summary>
        /// <param name="piValue">PI Value to convert</param>
        /// <returns>History value or null if an error occurred</returns>
        private HistoryValue HistoryValueFromPiValue(PITimedValue piValue)
        {
            HistoryValue value = null;
            // The timestamp is parsed with the current culture and converted to UTC before it
            // becomes Unix seconds.
            if (DateTime.TryParse(piValue.Timestamp, out DateTime time))
            {
                value = new HistoryValue(piValue.Value, DataPoint.WindowsTimeToUnixTime(time.ToUniversalTime().ToOADate()),
                    piValue.Good == true ? PointQuality.Good : PointQuality.Uncertain);
            }
            else
                Log(Valrotia.LogLevel.Error, "Could not parse timestamp: {0}", piValue.Timestamp);
            return value;
        }

        /// <summary>
        /// Converts a PI value to a History value
        /// </summary>
        /// <param name="piValue">PI Value to convert</param>
        /// <returns>History value or null if an error occurred</returns>
        private HistoryValue HistoryValueFromPiValue(PIExtendedTimedValue piValue)
        {
            HistoryValue value = null;
            if (DateTime.TryParse(piValue.Timestamp, out DateTime time))
            {
                // Only null, string and numeric values are accepted. Any other value type is
                // logged and produces null.
                if (piValue.Value == null || piValue.Value is String || piValue.Value.IsNumeric())
                {
                    value = new HistoryValue(piValue.Value, DataPoint.WindowsTimeToUnixTime(time.ToUniversalTime().ToOADate()),
                        piValue.Good == true ? PointQuality.Good : PointQuality.Uncertain);
                }
                else
                    Log(Valrotia.LogLevel.Warning, "Could not handle value from PI (not string or number): {0}", piValue.Value.ToString());
            }
            else
                Log(Valrotia.LogLevel.Error, "Could not parse timestamp: {0}", piValue.Timestamp);
            return value;
        }

        /// <summary>
        /// Converts a PI value to a History value
        /// </summary>
        /// <param name="piValue">PI Value to convert</param>
        /// <returns>History value or null if an error occurred</returns>
        private HistoryValue HistoryValueFromPiValue<TElement>(object piValue)
        {
            HistoryValue value = null;

            // Decode the incoming object
            String timestamp = null;
            Object val = null;
            bool bad = false;
            // Picks the cast from the type parameter. For any other element type the timestamp
            // stays null and no value results.
            if (typeof(TElement) == typeof(PIExtendedTimedValue))
            {
                timestamp = ((PIExtendedTimedValue)piValue).Timestamp;
                val = ((PIExtendedTimedValue)piValue).Value;
                bad = ((PIExtendedTimedValue)piValue).Good == true;
            }
            else if (typeof(TElement) == typeof(PITimedValue))
            {
                timestamp = ((PITimedValue)piValue).Timestamp;
                val = ((PITimedValue)piValue).Value;
                bad = ((PITimedValue)piValue).Good == true;
            }
            else if (typeof(TElement) == typeof(PISummaryValue))
            {
                timestamp = ((PISummaryValue)piValue).Value.Timestamp;
                val = ((PISummaryValue)piValue).Value.Value;
                bad = ((PISummaryValue)piValue).Value.Good == true;
            }

            // Decode that information
            if (bad && DateTime.TryParse(timestamp, out DateTime time))
            {
                if (val == null || val is String || val.IsNumeric())
                {
                    value = new HistoryValue(val, DataPoint.WindowsTimeToUnixTime(time.ToUniversalTime().ToOADate()),
                        bad ? PointQuality.Good : PointQuality.Uncertain);
                }
                else
                    Log(Valrotia.LogLevel.Warning, "Could not handle value from PI (not string or number): {0}", val.ToString());
            }
            else if (bad)
                Log(Valrotia.LogLevel.Error, "Could not parse timestamp: {0}", timestamp);
            return value;
        }

        /// <summary>
        /// Converts a PI time series to a History Buffer
        /// </summary>
        /// <param name="values">PI time series to convert</param>
        /// <returns>History buffer or null if an error occurred</returns>
        private HistoryBuffer SeriesToBuffer<TElement>(IList<TElement> values)
        {
            HistoryBuffer hb = null;
            // The buffer is sized to the input count and shortened only when some values were
            // dropped. For example, 10 inputs with 2 dropped leave 8 entries.
            int nValues = values.Count();
            hb = new HistoryBuffer(nValues);
            int i = 0;
            foreach (var piValue in values)
            {
                var historyValue = HistoryValueFromPiValue<TElement>(piValue);
                if (historyValue != null)
                    hb.Values[i++] = historyValue;
            }
            if (i < nValues)
            {
                hb.ShortenToFit();
            }
            return hb;
        }

        /// <summary>
        /// Converts a PI time series to a History Buffer
        /// </summary>
        /// <param name="values">PI time series to convert</param>
        /// <returns>History buffer or null if an error occurred</returns>
        private HistoryBuffer SeriesToBuffer(PIExtendedTimedValues values)
        {
            // An extended series is still converted by the generic path, which keeps only Good
            // values.
            return SeriesToBuffer<PIExtendedTimedValue>(values.Items);
        }

        /// <summary>
        /// Converts a PI time series to a History Buffer
        /// </summary>
        /// <param name="values">PI time series to convert</param>
        /// <returns>History buffer or null if an error occurred</returns>
        private HistoryBuffer SeriesToBuffer(PITimedValues values)
        {
            return SeriesToBuffer<PITimedValue>(values.Items);
        }

        /// <summary>
        /// Converts a PI time series to a History Buffer
        /// </summary>
        /// <param name="values">PI time series to convert</param>
        /// <returns>History buffer or null if an error occurred</returns>
        private HistoryBuffer SeriesToBuffer(PIItemsSummaryValue values)
        {
            return SeriesToBuffer<PISummaryValue>(values.Items);
        }

        /// <summary>
        /// Reads summary information for a specific point over a time period
        /// </summary>
        /// <param name="pointName">Name of the point to read</param>
        /// <param name="startUtc">Start of the query</param>
        /// <param name="endUtc">End of the query</param>
        /// <param name="summaryType">Types of summaries to read</param>
        private PIItemsSummaryValue GetSummary(String pointName, DateTime startUtc, DateTime endUtc, List<String> summaryType)
        {
            String pointId = PointId(pointName);
            PIItemsSummaryValue values = null;
            // An unknown point returns null without calling the server.
            if (!String.IsNullOrEmpty(pointId))
            {
                try
                {
                    String endTime = startUtc.ToString("O");
                    String startTime = endUtc.ToString("O");
                    // Uses event-weighted calculation that includes both ends of the range.
                    values = PiClient.Stream.GetSummary(pointId, "EventWeightedIncludeBothEnds", startTime, null, null, null, null, endTime, null, summaryType, null, null);
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Could not query summary '{0}' for point: {1}: {2}", String.Join(",", summaryType.ToArray()), pointName, ExceptionMessage(ex));
                }
            }
            return values;
        }

        /// <summary>
        /// Reads recorded values for a specific point over a time period
        /// </summary>
        /// <param name="pointName">Name of the point to read</param>
        /// <param name="startUtc">Start of the query</param>
        /// <param name="endUtc">End of the query</param>
        /// <param name="returnBounds">true if the values just outside the time range are to be included</param>
        public HistoryBuffer Query(String pointName, DateTime startUtc, DateTime endUtc, bool returnBounds)
        {
            HistoryBuffer values = null;
            String pointId = PointId(pointName);
            if (!String.IsNullOrEmpty(pointId))
            {
                try
                {
                    PIExtendedTimedValues piValue = null;
                    List<HistoryBuffer> series = new List<HistoryBuffer>();
                    // Reads in pages of MaxValuesPerQuery values. A full page means more may
                    // follow, so the next page starts at the last timestamp received.
                    do
                    {
                        String endTime = endUtc.ToString("O");
                        String startTime = startUtc.ToString("O");
                        // "Outside" also returns the values just before and just after the range.
                        string includeInsideOutside = returnBounds ? "Outside" : "Inside";
                        piValue = PiClient.Stream.GetRecorded(pointId, null, includeInsideOutside, null, endTime, null, null, MaxValuesPerQuery, null, startTime, "UTC");
                        HistoryBuffer buffer = SeriesToBuffer(piValue);
                        series.Add(buffer);
                        // For example, with a page size of 100000, a page of exactly 100000 values
                        // triggers another request.
                        if (piValue.Items.Count >= MaxValuesPerQuery)
                            startUtc = DateTime.Parse(piValue.Items[piValue.Items.Count - 1].Timestamp).ToUniversalTime();
                    }
                    while (piValue != null && piValue.Items.Count >= MaxValuesPerQuery);
                    // A single page is returned as it is. Several pages are joined in the order
                    // they were read.
                    if (series.Count > 1)
                        values = HistoryBuffer.Append(series.ToArray());
                    else
                        values = series[0];
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Could not query recorded values for point: {0}: {1}", pointName, ExceptionMessage(ex));
                }
            }
            return values;
        }

        /// <summary>
        /// Reads recorded values for a specific point over a time period
        /// </summary>
        /// <param name="pointName">Name of the point to read</param>
        /// <param name="startUtc">Start of the query</param>
        /// <param name="endUtc">End of the query</param>
        /// <returns>HistoryBuffer or null if an error occurred</returns>
        public HistoryBuffer Query(String pointName, DateTime startUtc, DateTime endUtc, string aggregationFunction, 
            TimeSpan aggregationTime)
        {
            HistoryBuffer values = null;
            String pointId = PointId(pointName);
            List<String> funcs = new List<string>();
            // Unknown names, including null, fall back to Average after logging a warning. MinMax
            // requests two summaries per interval.
            switch (aggregationFunction)
            {
                case "MinMax":
                    funcs.Add("Minimum");
                    funcs.Add("Maximum");
                    break;
                case "Minimum":
                    funcs.Add("Minimum");
                    break;
                case "Maximum":
                    funcs.Add("Maximum");
                    break;
                case "Count":
                    funcs.Add("Count");
                    break;
                case "Range":
                    funcs.Add("Range");
                    break;
                case "PercentGood":
                    funcs.Add("PercentGood");
                    break;
                case "Total":
                case "ValueSum":
                    funcs.Add("Total");
                    break;
                case "StDev":
                case "StdDev":
                    funcs.Add("StdDev");
                    break;
                default:
                    Log(LogLevel.Warning, "Requested aggregation not supported: {0}. Using Average instead.", aggregationFunction);
                    funcs.Add("Average");
                    break;
            }
            PIItemsSummaryValue piValue = null;
            if (!String.IsNullOrEmpty(pointId))
            {
                try
                {
                    String endTime = startUtc.ToString("O");
                    String startTime = endUtc.ToString("O");
                    // The interval is written in seconds: 5000 s gives "5000s".
                    piValue = PiClient.Stream.GetSummary(pointId, "EventWeightedIncludeBothEnds", startTime, null, null, "Interval", null, endTime, $"{aggregationTime.TotalSeconds}s", funcs, null, "UTC");
                    // The summary items are converted through the generic path, so only Good
                    // values are kept.
                    if (piValue != null)
                        values = SeriesToBuffer<PISummaryValue>(piValue.Items);
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Could not query summary '{0}' for point: {1}: {2}", String.Join(",", funcs.ToArray()), pointName, ExceptionMessage(ex));
                }
            }
            return values;
        }

        /// <summary>
        /// Interpolates values for a point over a time range for a given interval
        /// </summary>
        /// <param name="pointName">Name of the point to read</param>
        /// <param name="startUtc">Start of the query</param>
        /// <param name="endUtc">End of the query</param>
        /// <param name="aggregationTime">Time period between interpolations</param>
        /// <returns></returns>
        public HistoryBuffer Query(String pointName, DateTime startUtc, DateTime endUtc, TimeSpan aggregationTime)
        {
            String pointId = PointId(pointName);
            HistoryBuffer values = null;
            if (!String.IsNullOrEmpty(pointId))
            {
                try
                {
                    String startTime = startUtc.ToString("O");
                    String endTime = endUtc.ToString("O");
                    // The spacing is written in milliseconds: 5 s gives "5000ms".
                    String spacing = $"{aggregationTime.TotalMilliseconds}ms";
                    PITimedValues piValue = PiClient.Stream.GetInterpolated(pointId, null, endTime, null, null, spacing, null, startTime, null, null, "UTC");
                    values = SeriesToBuffer(piValue);
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Could not query interpolated values for point: {0}: {1}", pointName, ExceptionMessage(ex));
                }
            }
            return values;
        }

        /// <summary>
        /// Finds the first data point for the historized item.
        /// </summary>
        /// <param name="pointName">Point to find the first data</param>
        /// <returns>First data point of null if an error occurred</returns>
        public HistoryValue QueryFirst(String pointName)
        {
            String pointId = PointId(pointName);
            HistoryValue series = null;
            if (!String.IsNullOrEmpty(pointId))
            {
                try
                {
                    // Asks for at most one recorded value from 1970 up to "*", the current time,
                    // which gives the earliest stored value.
                    PIExtendedTimedValues piValue = PiClient.Stream.GetRecorded(pointId, null, null, null, "*", null, null, 1, null,
                        new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).ToString("O"), null);
                    if (piValue?.Items != null && piValue.Items.Count > 0)
                        series = HistoryValueFromPiValue(piValue.Items[0]);
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Could not query first value for point: {0}: {1}", pointName, ExceptionMessage(ex));
                }
            }
            return series;
        }

        /// <summary>
        /// Used by the Historian Connection Manager to compare the history points that
        /// exist in the historian against a set of known filters to determine if 
        /// those points have an active "playback" connection.  This historian does
        /// not support this feature.
        /// </summary>
        /// <param name="pattern">File pattern to subscribe to</param>
        /// <returns></returns>
        public int QueryHistoryCount(string pattern)
        {
            // Calling this always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a list of points for a given node.  We don't use this feature.
        /// </summary>
        /// <returns></returns>
        public List<string> QueryHistoryPoints()
        {
            // Calling this always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the last value for the point from PI.
        /// </summary>
        /// <param name="pointName">Name of the point to read</param>
        /// <returns>Last value or default</returns>
        public HistoryValue QueryLast(String pointName)
        {
            String pointId = PointId(pointName);
            HistoryValue value = null;
            if (!String.IsNullOrEmpty(pointId))
            {
                try
                {
                    // Reads the value at the end of the stream, which is the latest stored value.
                    PITimedValue piValue = PiClient.Stream.GetEnd(pointId, null, null);
                    value = HistoryValueFromPiValue(piValue);
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Could not query last value for point: {0}: {1}", pointName, ExceptionMessage(ex));
                }
            }
            return value;
        }

        /// <summary>
        /// Returns the number of items in the history over the requested time period.
        /// </summary>
        /// <param name="pointName">Name of the point to read</param>
        /// <param name="startUtc">Start of the query</param>
        /// <param name="endUtc">End of the query</param>
        /// <returns>Number of entries in the history or 0 if an error occurred</returns>
        public long QueryLength(String pointName, DateTime startUtc, DateTime endUtc)
        {
            // A null result covers both an unknown point and a failed request.
            var value = GetSummary(pointName, startUtc, endUtc, new List<string>() { "Count" });
            if (value !=  null )
            {
                foreach (PISummaryValue summary in value.Items)
                {
                    // Returns the first Count summary found. When none is found, 0 is returned and
                    // an error is logged.
                    if (summary.Type == "Count")
                        return Convert.ToInt64(summary.Value.Value);
                }
            }
            // Zero is also what a failure returns, so a genuine count of zero cannot be told apart
            // from an error.
            Log(LogLevel.Error, "Could not query count for point: {0}", pointName);
            return 0;
        }

        /// <summary>
        /// Returns the first and last data points for a tag
        /// </summary>
        /// <param name="pointName">Name of the point to read</param>
        /// <returns>History span or null if an error occurred</returns>
        public HistoryBuffer QuerySpan(String pointName)
        {
            HistoryValue first = QueryFirst(pointName);
            HistoryValue last = QueryLast(pointName);
            // Both ends are required. If either lookup fails, no span is returned.
            if (first != null && last != null)
            {
                HistoryBuffer span = new HistoryBuffer(2);
                span.Values[0] = first;
                span.Values[1] = last;
                return span;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the value at, or just prior to the specified time.
        /// </summary>
        /// <param name="pointName">Name of the point to read</param>
        /// <param name="time">Time at which the data is needed</param>
        /// <returns>HistoryValue or null if an error occurred</returns>
        public HistoryValue QueryValue(String pointName, DateTime time)
        {
            String pointId = PointId(pointName);
            HistoryValue value = null;
            if (!String.IsNullOrEmpty(pointId))
            {
                try
                {
                    // "AtOrBefore" returns the value at the time itself or the nearest earlier
                    // one.
                    var piValue = PiClient.Stream.GetRecordedAtTime(pointId, time.ToString("O"), null, null, "AtOrBefore", null, "UTC");
                    if (piValue != null)
                        value = HistoryValueFromPiValue(piValue);
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Could not query value for point: {0} at time: {1}: {2}", pointName, time.ToString("O"), ExceptionMessage(ex));
                }
            }
            return value;
        }

        /// <summary>
        /// Forces a point to be historized.  This historian does not support this feature.
        /// </summary>
        /// <param name="pointName"></param>
        /// <returns>True if the request was successful</returns>
        public bool StartLogging(string pointName)
        {
            // Calling this always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes a set of points to the PI Web API client
        /// </summary>
        /// <param name="points">Points to log</param>
        /// <returns>Task indicated when the buffer has been successfully historized</returns>
        public async Task<bool> Write(IEnumerable<PointVQT> points)
        {
            // Called on every write. After the first success it returns at once, and after a
            // failure it tries again.
            Initialize();
            var points_dict = new Dictionary<String, PIStreamValues>();
            foreach (PointVQT point in points)
            {
                // Points with no WebId are skipped without being written.
                String id = PointId(point.Name);
                if (!String.IsNullOrEmpty(id))
                {
                    // Values are grouped per point name, so each point sends one stream carrying
                    // all of its values in their original order.
                    if (!points_dict.TryGetValue(point.Name, out var piValues))
                    {
                        piValues = new PIStreamValues(id, null, null, new List<PITimedValue>(), null, null, null);
                        points_dict[point.Name] = piValues;
                    }
                    // Good and uncertain flags come from the DataHub quality, and the timestamp is
                    // passed as its ISO text.
                    piValues.Items.Add(new PITimedValue(point.IsoTimestamp, null, point.Quality.IsGood(), point.Quality.IsUncertain(), null, null, point.Value, null, null));
                }
            }
            Boolean written = false;
            try
            {
                // All points go to the server in one ad hoc request.
                var results = PiClient.StreamSet.UpdateValuesAdHoc(points_dict.Values.ToList(), null, null);
                if (results?.Items != null)
                    foreach (var item in results.Items)
                        if (item?.Items != null)
                            foreach (var subitem in item.Items)
                                if (subitem.Substatus != 0)
                                    Log(LogLevel.Warning, "Failed to update item: code {0}: {1}", subitem.Substatus, subitem.Message);
                // True means the request completed. It does not mean every value was accepted.
                written = true;
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "Could not write to server: {0}", ExceptionMessage(ex));
            }
            return written;
        }
        #endregion

        #region Properties

        /// <summary>
        /// This historian always supports queries.
        /// </summary>
        public static bool CanRead
        {
            get { return true; }
        }

        /// <summary>
        /// The read-only flag comes from the owner and is checked each time a point is about to be
        /// created.
        /// </summary>
        bool IsReadOnly
        {
            get { return Owner.IsReadOnly;  }
        }

        private PIWebApiClient PiClient;
        private PIDataServer PiServer;
        private Dictionary<String, PIPoint> AllPoints;
        private bool IsInitialized;
        /// <summary>
        /// Default page size for recorded reads. The MaxPointsPerRead setting replaces it when
        /// positive.
        /// </summary>
        private int MaxValuesPerQuery= 100000;
        private String CertificateAppName;

        #endregion
    }
}
