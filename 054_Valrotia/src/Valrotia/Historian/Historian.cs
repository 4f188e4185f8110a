namespace Valrotia.Historian {
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using Valrotia.Historian.Dialog;

    #endregion

    // Representation of a connection to a historian.
    public class Historian {

        //
        // Historian own thread instance
        //
        protected HistorianThread _Owner;

        //
        // Historian settings.
        //
        protected HistorianSettings _Settings;

        //
        // Window settings - used by internal dialogs that have data linked points
        //
        public static ConfigurationSet WindowSettings { get; set; } = new ConfigurationSet();

        //
        // FailedPlugins
        //
        // Variable lets us remember if a plugin has failed to load so we
        // don't have to attempt a load again.
        //
        private static HashSet<String> FailedPlugins { get; set; } = new HashSet<String>();

        // Cached historian connection types
        private static List<HistorianPluginType> ConnectionTypes;

        // Cache historian types
        private static List<HistorianPluginType> HistorianTypes;

        /// <summary>
        /// Returns a reference to the historian owner of the class
        // instance.
        /// </summary>
        public HistorianThread Owner => _Owner;

        //
        // Allow historian settings to be queryable by the implementor.
        //
        public HistorianSettings Settings => _Settings;

        //
        // Returns if the implementor can participate as a source in 
        // reading operations - Must be overriden by descendants.
        //
        public static Boolean CanRead => false;

        //
        // Returns if this historian can participate as a target in
        // write operation.
        //
        public static Boolean CanWrite => true;

        //
        // Initialize
        //
        // Initializes the implementor - Called by Create in factory
        // after the classes are instanced.
        //
        public virtual void Initialize(HistorianThread owner, HistorianSettings settings) {
            _Initialize(owner, settings);
        }

        protected void _Initialize(HistorianThread owner, HistorianSettings settings) {
            _Owner = owner;
            _Settings = settings;
            // Hooking termination makes Uninitialize run when the owner thread stops; an
            // Initialize override that skips this leaves Owner, Settings and cleanup unset.
            _Owner.TerminationRequested += _Owner_TerminationRequested;
        }

        private void _Owner_TerminationRequested(ThreadClass sender) {
            Uninitialize();
        }


        //
        // Uninitialize
        //
        // Called by the implementer to cleanup all destroyed resources.
        //
        public virtual void Uninitialize() {}

        //
        // GetHistorianTypeId
        //
        // Return the historian.
        //
        public static String GetHistorianTypeId(Type classType) {
            // The attribute lookup includes base classes. Without an attribute the class name
            // becomes the Id; an attribute with Id unset yields its default Id.
            HistorianAttribute attributes = Attribute.GetCustomAttribute(classType, typeof(HistorianAttribute), true) as HistorianAttribute;
            if (attributes != null) {
                return attributes.Id;
            }
            return classType.Name;
        }

        //
        // GetIsForwardingSource
        //
        // Returns if the connection is an allowed forwarding source.
        //
        public static Boolean GetIsForwardingSource(Type classType) {
            HistorianAttribute attributes = Attribute.GetCustomAttribute(classType, typeof(HistorianAttribute), true) as HistorianAttribute;
            return attributes != null && attributes.IsForwardingSource;
        }


        public static Boolean GetIsForwardingSource(string historianName) {
            Type classType = GetHistorianType(historianName);
            // An unknown name, or one not deriving from Historian, gives false.
            if (classType == null) return false;
            return GetIsForwardingSource(classType);
        }


        //
        // CreateConnection
        //
        // Returns a historian connection if one can be created.
        //
        public static IHistorianConnection CreateConnection(ThreadClass owner, Type classType) {
            IHistorianConnection connection = null;
            // Looks for a public static CreateConnection taking the owner; gives null if it is
            // absent or its result is not an IHistorianConnection. Overloads make GetMethod throw.
            var mi = classType.GetMethod("CreateConnection", BindingFlags.Static | BindingFlags.Public);
            if (mi != null) {
                connection = mi.Invoke(null, new object[] { owner }) as IHistorianConnection;
            }
            return connection;
        }

        public void Log(LogLevel level, String format, params Object[] args) {
            // Needs Owner set. With no args the format is logged verbatim, so braces need no
            // escaping.
            String m_Prefix = "[" + GetType().Name + ": " + Owner.Database + "] ";
            String msg = args.Length == 0 ? format : String.Format(format, args);
            Owner.DataHubLog(LogFacility.DHF_GENERAL, level, m_Prefix + msg);
        }

        //
        // Create<T>
        //
        // Helper function that creates an instance of the class and then
        // Initializes it.
        //
        public static IHistorian Create<T>(ThreadClass owner, HistorianSettings settings)
        where T : Historian, IHistorian, new() {
            return Create(owner, typeof(T), settings);
        }

        //
        // Create
        // Helper function that creates an instance of the class and then
        // initializes it.
        //
        public static IHistorian Create(ThreadClass owner, Type type, HistorianSettings settings) {
            // The type needs a public parameterless constructor and must derive from Historian, or
            // the next line throws.
            IHistorian instance = (IHistorian)Activator.CreateInstance(type);
            (instance as Historian)._Owner = owner as HistorianThread;
            instance.Initialize(owner as HistorianThread, settings);
            return instance;
        }

        //
        // Create
        // Helper function that creates an instance of the class and then
        // initializes it.
        //
        public static IHistorian Create(ThreadClass owner, String historianType, HistorianSettings settings) {
            Type type = GetHistorianType(historianType);
            IHistorian result = null;
            if (type != null) {
                result = Create(owner, type, settings);
            }
            return result;
        }

        //
        // GetHistorianType
        //
        // Returns if a specific historian type is loadable.
        //
        public static Type GetHistorianType(String historianName) {
            // Linear scan with an ordinal, case-sensitive Id match; the first matching entry that
            // derives from Historian wins.
            List<HistorianPluginType> types = GetHistorianTypes();
            foreach (HistorianPluginType pluginType in types) {
                if (pluginType.Id == historianName) {
                    if (typeof(Historian).IsAssignableFrom(pluginType.Type)) {
                        return pluginType.Type;
                    }
                }
            }

            return null;
        }

        //
        // SetPluginState
        //
        // Marks a plugin asseembly name with its load state.
        //
        public static void SetPluginState(String dllname, Boolean loadedSuccessfully) {
            // Success removes the name so the next forced scan includes that assembly again.
            if (loadedSuccessfully) {
                FailedPlugins.Remove(dllname);
            } else {
                if (!FailedPlugins.Contains(dllname)) {
                    FailedPlugins.Add(dllname);
                }

            }
        }

        public static List<HistorianPluginType> GetHistorianConnectionTypes(Boolean force = false) {
            // Built once and cached; pass force after SetPluginState to pick up the change.
            // Connection types include plugins marked as failed.
            if (ConnectionTypes == null || force) {
                ConnectionTypes = GetHistorianTypes(typeof(HistorianConnectionAttribute), true);
            }
            return ConnectionTypes;
        }

        //
        // GetHistorianTypes
        //
        // Returns the available historian types.
        //
        public static List<HistorianPluginType> GetHistorianTypes(Boolean force = false) {
            // Cached separately from connection types and, unlike them, excludes failed plugins.
            if (HistorianTypes == null || force) {
                HistorianTypes = GetHistorianTypes(typeof(HistorianAttribute));
            }

            return HistorianTypes;
        }

        //
        // GetHistorianTypes
        //
        // Returns available types that are marked with the supplied
        // attribute type.
        //
        public static List<HistorianPluginType> GetHistorianTypes(Type attributeType, Boolean includeFailedPlugins = false) {
            var disabledLicenseCodes = PluginClass.m_MainThread.GetDisabledLicenseCodes(out var message);
            // Licence codes match case-insensitively; the message from the lookup is not used.
            var disabledLicenseLookup = new HashSet<String>(disabledLicenseCodes, StringComparer.InvariantCultureIgnoreCase);
            var result = new List<HistorianPluginType>();

            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies) {
                try {
                    // Failures are keyed by simple assembly name, the same string given to
                    // SetPluginState.
                    if (includeFailedPlugins || !FailedPlugins.Contains(assembly.GetName().Name)) {
                        // Select is lazy and runs inside AddRange, so any exception from GetTypes
                        // or attribute reading reaches the empty catch and drops the whole
                        // assembly.
                        var assemblyTypes = DataHubPlugin.Helpers.ReflectionHelper.LoadableTypes(assembly).Select(x => {
                            // dynamic lets either attribute kind supply Name, Id and LicenseKey by
                            // name, as they share no base class; an attribute lacking them throws.
                            dynamic attributes = Attribute.GetCustomAttribute(x, attributeType, true);
                            if (attributes == null) return null;

                            Boolean isHidden = false;
                            HistorianAttribute historianAttribute = attributes as HistorianAttribute;
                            // Only HistorianAttribute carries IsHidden and a licence check, so
                            // connection types are never filtered by disabled licence.
                            if (historianAttribute != null) {
                                isHidden = historianAttribute.IsHidden;
                                if (disabledLicenseLookup.Contains(historianAttribute.LicenseKey)) return null;
                            }

                            HistorianPluginType pluginType = new HistorianPluginType() {
                                Type = x,
                                Name = attributes.Name,
                                Id = attributes.Id,
                                LicenseKey = attributes.LicenseKey,
                                IsHidden = isHidden
                            };
                            return pluginType;
                        });

                        result.AddRange(assemblyTypes.Where(x => x != null));
                    }

                } catch {

                }
            }

            // Ordered by Name with a culture-sensitive compare; List.Sort is unstable, so equal
            // names can come back in any order.
            result.Sort((x, y) => String.Compare(x.Name, y.Name));

            return result;
        }


        //
        // ToDouble
        //
        // Converts an object into a double depending on type.
        //
        public double ToDouble(object obj) {
            double result;

            try {
                if (obj is DateTime) {
                    // Local and unspecified times are shifted to UTC before conversion to Unix
                    // time.
                    result = DataPointBase.WindowsTimeToUnixTime(((DateTime)obj).ToUniversalTime().ToOADatePrecise());
                } else if (obj is Boolean) {
                    result = ((Boolean)obj) ? 1 : 0;
                } else {
                    // Invariant culture keeps "1.5" parsing the same in every locale; any
                    // conversion failure yields 0.0 rather than throwing.
                    result = Convert.ToDouble(obj, CultureInfo.InvariantCulture);
                }
            } catch {
                result = 0.0;
            }

            return result;
        }

        //
        // ToString
        //
        // Serializes the object into a string appropriately.
        //
        public string ToString(object obj, bool quoted = false) {
            string result;

            if (obj == null) {
                result = "";
            } else if (obj is DateTime || obj is Boolean || obj.IsNumeric()) {
                // Dates, booleans and numbers all print as their double value, so true becomes
                // "1".
                result = ToDouble(obj).ToString(CultureInfo.InvariantCulture);
            } else if (obj is Array) {
                Array array = obj as Array;
                StringBuilder temp = new StringBuilder();

                temp.Append("[");
                for (int i = 0; i < array.Length; i++) {
                    object value = array.GetValue(i);
                    if (i > 0) temp.Append(" ");

                    // Elements are rendered quoted and space-separated, nesting arrays
                    // recursively; { 1, true } becomes "[1 1]".
                    temp.Append(ToString(value, true));
                }
                temp.Append("]");

                result = temp.ToString();


            } else if (quoted) {
                // Escaping applies only to quoted output, which is how array elements are
                // rendered.
                result = LispString.EscapedString(obj.ToString(), quoted, true);
            } else {
                result = obj.ToString();
            }

            return result;

        }

        //
        // Returns a queued message, or null if nothing is pending for the unique id. Set checkpoint to null, 
        // and return empty message to clear any pending data for the id. Throw a url not supported by native
        // historian API if forwarding is not supported.
        //
        public virtual ForwardingChunk GetForwardingChunk(String uniqueId, String forwardingStrategy) {
            return null;
        }

        //
        // Clears any queued data up and including the supplied check point. Throw a url not supported if 
        // forwarding is not supported.
        //
        public virtual void AckForwardingChunk(String uniqeId, String forwardingStrategy, String checkPoint) {
        }

        //
        // Moves the read location of a forwarding client to the supplied check point. A
        // historian that is no forwarding source has nothing to reset and answers false.
        //
        public virtual bool ResetForwardingCheckpoint(String uniqueId, String forwardingStrategy, String checkPoint) {
            return false;
        }
    }


}
