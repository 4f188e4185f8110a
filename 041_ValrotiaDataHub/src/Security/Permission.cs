using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// This class represents a combined set of permissions.
    /// </summary>
    [DefaultProperty("Name")]
    internal class Permission : IPermission
    {
        #region Static Methods

        /// <summary>
        /// Shared by all instances and replaced wholesale by RefreshPermissionTypesCache, so
        /// readers always see either the old or the new result set, never a partly filled one.
        /// </summary>
        private static Valrotia.SQLiteResultSet m_PermissionTypesCache;


        /// <summary>Static class constructor. </summary>
        static Permission()
        {
            // Loads the permission types once per AppDomain, before any static member or instance
            // is first used.
            RefreshPermissionTypesCache();
        }


        /// <summary>Initializes the static class (used to ensure static class constructor has been invoked).</summary>
        /// <remarks>The map between the security database's permissions and the names the callers
        /// ask for is filled here, once per process (a second fill would list each entry twice).</remarks>
        internal static void Initialize()
        {
            lock (PermissionMapHelpers.CloudToSqlitePermissionMap)
            {
                if (PermissionMapHelpers.CloudToSqlitePermissionMap.Count == 0)
                {
                    PermissionMapHelpers.InitializePermissionMap();
                }
            }
        }


        /// <summary>Refreshes the permission types cache.</summary>
        internal static void RefreshPermissionTypesCache()
        {
            // Capture a list of the PermissionTypes currently in the cache (for synchronization purposes).
            int col = m_PermissionTypesCache != null ? m_PermissionTypesCache.GetColumnIndex("PermissionName") : -1;
            // Counts the previous contents before the cache is replaced, so the log can report
            // what was added and removed.
            int oldCount = m_PermissionTypesCache != null ? m_PermissionTypesCache.Rows.Count : 0;
            List<string> oldItems = new List<string>();
            if (oldCount > 0)
            {
                // Collects the old names using the column index found in the old result set. The
                // new set's column order may differ.
                foreach (object[] row in m_PermissionTypesCache.Rows)
                {
                    oldItems.Add(row[col] as string);
                }
            }

            // Cache the permission types.
            m_PermissionTypesCache = DataOperator.Selector.SelectPermissionTypes();

            // List the permission types currently in cache.
            col = m_PermissionTypesCache.GetColumnIndex("PermissionName");
            // A count of zero or less takes the severe log branch below instead of the change
            // report.
            int count = m_PermissionTypesCache != null ? m_PermissionTypesCache.Rows.Count : 0;
            List<string> items = new List<string>();
            if (count > 0)
            {
                foreach (object[] row in m_PermissionTypesCache.Rows)
                {
                    items.Add(row[col] as string);
                }
            }

            // Log completion and what changed since the last update (if any).
            if (count <= 0)
            {
                // Log this condition (regardless of logAllMessages).
                SecurityManager.LogMessage(LogLevel.Severe, "Failed to load and cache PermissionTypes", true);
            }
            else
            {
                // The "re-" prefix appears only when an earlier load had rows. For example, 12
                // rows then 14 logs "PermissionTypes re-cached (12 before, 14 after).".
                SecurityManager.LogMessage(
                        string.Format("PermissionTypes {0}cached ({1} before, {2} after).",
                            oldCount > 0 ? "re-" : string.Empty, oldCount, count), true);

                // Log what changed (if anything).

                List<string> added = new List<string>();
                foreach (object[] row in m_PermissionTypesCache.Rows)
                {
                    // The cast makes Contains compare the raw row value as an object against the
                    // old names.
                    if (!((IEnumerable<object>)oldItems).Contains(row[col]))
                    {
                        added.Add(row[col] as string);
                    }
                }

                List<string> removed = new List<string>();
                foreach (string oldItem in oldItems)
                {
                    if (!items.Contains(oldItem))
                    {
                        removed.Add(oldItem);
                    }
                }

                StringBuilder sbAdded = new StringBuilder();
                if (added.Count > 0)
                {
                    // Names are sorted before joining, so the log order does not depend on row
                    // order.
                    added.OrderBy(p => p).ToList().ForEach(p => sbAdded.AppendFormat("{0}{1}", sbAdded.Length > 0 ? "," : "", p));
                }

                StringBuilder sbRemoved = new StringBuilder();
                if (removed.Count > 0)
                {
                    removed.OrderBy(p => p).ToList().ForEach(p => sbRemoved.AppendFormat("{0}{1}", sbRemoved.Length > 0 ? ", " : "", p));
                }
                // Added and removed lists are logged only on a reload. On the first load every row
                // would count as added, so nothing is listed.
                if (oldCount > 0 && added.Count > 0)
                {
                    SecurityManager.LogMessage(string.Format("PermissionTypes added: {0}", sbAdded.ToString()), true);
                }
                if (oldCount > 0 && removed.Count > 0)
                {
                    SecurityManager.LogMessage(string.Format("PermissionTypes removed: {0}", sbRemoved.ToString()), true);
                }
            }
        }

        #endregion // Static Methods


        #region IPermission Members

        /// <summary>Gets the Id.</summary>
        [ParenthesizePropertyName, EditorBrowsable(EditorBrowsableState.Always),
        Category("Unique Identifiers")]
        public Guid Id { get; private set; }

        /// <summary>Gets the name.</summary>
        [ParenthesizePropertyName]
        public string Name { get; private set; }

        /// <summary>Gets the permission type name.</summary>
        [Browsable(false)]
        public string PermissionType { get; private set; }

        /// <summary>Gets the description.</summary>
        public string Description { get; private set; }

        /// <summary>Gets the name of the data type that the permission represents (e.g. string, real).</summary>
        public string DataType { get; private set; }

        /// <summary>Gets the expected permission value (if any).</summary>
        public string Value { get; private set; }

        /// <summary>Gets the category id (of permission type or datahub category).</summary>
        [Category("Unique Identifiers")]
        public Guid CategoryId { get; private set; }

        /// <summary>Gets the category.</summary>
        public string Category { get; private set; }

        /// <summary>Gets the data domain id (or zeros if not applicable).</summary>
        [Category("Unique Identifiers")]
        public Guid DataDomainId { get; private set; }

        /// <summary>Gets the data domain (or null if not applicable).</summary>
        public string DataDomain { get; private set; }

        /// <summary>Gets a value indicating whether to use pattern match for data domain.</summary>
        public bool UsePatternMatch { get; private set; }

        /// <summary>Gets the web path.</summary>
        public string WebPath { get; private set; }

        /// <summary>Gets a key string that uniquely describes the context of this permission.</summary>
        public string Key
        {
            get
            {
                string context;
                // The context part depends on the type: the category for DataHub, the data domain
                // for Data, the web path for Web, and the category for any other type.
                if (PermissionType == "DataHub")
                {
                    context = Category;
                }
                else if (PermissionType == "Data")
                {
                    context = DataDomain;
                }
                else if (PermissionType == "Web")
                {
                    context = WebPath;
                }
                else
                {
                    context = Category;
                }

                // Example: a Data permission named Read on domain Sales gives "Data|Sales|Read". A
                // null context gives an empty middle part, as in "Web||Read".
                return string.Format("{0}|{1}|{2}", PermissionType, context, Name);
            }
        }

        /// <summary>Gets a string representing the CategorizedPermission that this Permission represents.</summary>
        public string CategoryPermissionString
        {
            get
            {
                return PermissionMapHelpers.GetCategoryPermissionString(Category, Name);
            }
        }

        #endregion // IPermission Members


        #region Methods

        /// <summary>Creates a <see cref="Permission"/> for a <see cref="CategorizedPermission"/> object.</summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The permission name.</param>
        /// <param name="description">The permission description.</param>
        /// <param name="datatype">The permission data type.</param>
        /// <param name="value">The permission value.</param>
        /// <param name="categoryId">The category id.</param>
        /// <param name="category">The category name.</param>
        /// <returns>A <see cref="Permission"/> or null.</returns>
        public static Permission CreateDataHubPermission(
            Guid id,
            string name,
            string description,
            string datatype,
            string value,
            Guid categoryId,
            string category)
        {
            // DataHub permissions carry no domain or web path. The domain id is Guid.Empty and
            // pattern matching is off.
            return new Permission(id, name, "DataHub", description, datatype, value, categoryId, category, Guid.Empty, null, false, null);
        }


        /// <summary>Creates a <see cref="Permission"/> for a <see cref="CategorizedPermission"/> object.</summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The permission name.</param>
        /// <param name="description">The permission description.</param>
        /// <param name="datatype">The permission data type.</param>
        /// <param name="value">The permission value.</param>
        /// <param name="categoryId">The category id.</param>
        /// <param name="category">The category name.</param>
        /// <param name="dataDomainId">The data domain id.</param>
        /// <param name="dataDomain">The data domain.</param>
        /// <param name="usePatternMatch">true to use <see cref="System.Text.RegularExpressions.Regex"/> pattern match 
        /// when checking data domains.</param>
        /// <returns>A <see cref="Permission"/> or null.</returns>
        public static Permission CreateDataPermission(
            Guid id,
            string name,
            string description,
            string datatype,
            string value,
            Guid categoryId,
            string category,
            Guid dataDomainId,
            string dataDomain,
            bool usePatternMatch)
        {
            // Only Data permissions keep a domain, a domain id and the pattern-match flag. The web
            // path stays null.
            return new Permission(id, name, "Data", description, datatype, value, categoryId, category, dataDomainId,
                dataDomain, usePatternMatch, null);
        }


        /// <summary>Creates a <see cref="Permission"/> for a <see cref="CategorizedPermission"/> object.</summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The permission name.</param>
        /// <param name="description">The permission description.</param>
        /// <param name="datatype">The permission data type.</param>
        /// <param name="value">The permission value.</param>
        /// <param name="categoryId">The category id.</param>
        /// <param name="category">The category name.</param>
        /// <param name="webPath">The web path.</param>
        /// <returns>A <see cref="Permission"/> or null.</returns>
        public static Permission CreateWebPermission(
            Guid id,
            string name,
            string description,
            string datatype,
            string value,
            Guid categoryId,
            string category,
            string webPath)
        {
            // Web permissions keep only the web path as their scope. The domain fields are empty.
            return new Permission(id, name, "Web", description, datatype, value, categoryId, category, Guid.Empty, null, false, webPath);
        }


        // Constructor for all permission types.
        private Permission(
            Guid id,
            string name,
            string permissionType,
            string description,
            string datatype,
            string value,
            Guid categoryId,
            string category,
            Guid dataDomainId,
            string dataDomain,
            bool usePatternMatch,
            string webPath)
        {
            // Every property is set only here or on a fresh copy inside this class. Callers
            // outside it cannot change a Permission after it is built.
            Id = id;
            Name = name;
            PermissionType = permissionType;
            Description = description;
            DataType = datatype;
            Value = value;
            CategoryId = categoryId;
            Category = category;
            DataDomainId = dataDomainId;
            DataDomain = dataDomain;
            UsePatternMatch = usePatternMatch;
            WebPath = webPath;
        }


        /// <summary>Clones the permission, with an optionally specified new name.</summary>
        /// <param name="newName">Optional new name for the clone.</param>
        /// <returns>The cloned permission.</returns>
        public IPermission Clone(string newName = null)
        {
            // A null or empty newName keeps the current name. The clone keeps the same Id, so it
            // still merges with the original in CombinePermissions.
            return CopyWithNewProperties(newName);
        }


        /// <summary>
        /// Copies the current instance of this Permission and overrides any property
        /// that is not null with its provided value. Does not modify the instance.
        /// </summary>
        /// <param name="name">The permission name.</param>
        /// <param name="permissionType">The permission type.</param>
        /// <param name="description">The description.</param>
        /// <param name="webPath">The web path.</param>
        /// <returns>A <see cref="Permission"/> instance - never null.</returns>
        public Permission CopyWithNewProperties(
            string name, 
            string permissionType = null,
            string description = null, 
            string webPath = null)
        {
            // Copies every field first, so Id, DataType, Value and the category always carry over
            // unchanged.
            Permission indexes = new Permission(
                Id, Name, PermissionType, Description, DataType,
                Value, CategoryId, Category, DataDomainId,
                DataDomain, UsePatternMatch, WebPath);

            // Null and empty strings both mean "keep the current value". This method therefore
            // cannot set a property to an empty string.
            if (!string.IsNullOrEmpty(name))
            {
                indexes.Name = name;
            }

            if (!string.IsNullOrEmpty(permissionType))
            {
                indexes.PermissionType = permissionType;
            }

            if (!string.IsNullOrEmpty(description))
            {
                indexes.Description = description;
            }

            if (!string.IsNullOrEmpty(webPath))
            {
                indexes.WebPath = webPath;
            }

            // Clear fields based on permission type.
            if (indexes.PermissionType == "DataHub")
            {
                indexes.DataDomainId = Guid.Empty;
                indexes.DataDomain = null;
                indexes.UsePatternMatch = false;
                indexes.WebPath = null;
            }
            else if (indexes.PermissionType == "Data")
            {
                indexes.WebPath = null;
            }
            else if (indexes.PermissionType == "Web")
            {
                indexes.DataDomainId = Guid.Empty;
                indexes.DataDomain = null;
                indexes.UsePatternMatch = false;
            }

            return indexes;
        }


        #region Static Methods

        #region Get Permissions

        internal static IPermission[] GetAllPermissions(IDataHubPrincipal principal, bool allowUnauthenticated = false)
        {
            // A null principal gives an empty array rather than null, so callers can enumerate the
            // result directly.
            if (principal != null)
            {
                return principal.GetAllPermissions(allowUnauthenticated);
            }
            else
            {
                return new Permission[0];
            }
        }


        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames",
            MessageId="datahub", Justification = "We are talking about the app here.")]
        internal static IPermission[] GetDataHubPermissions(IDataHubPrincipal principal, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetDataHubPermissions(allowUnauthenticated);
            }
            else
            {
                return new Permission[0];
            }
        }


        internal static IPermission[] GetDataPermissions(IDataHubPrincipal principal, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetDataPermissions(allowUnauthenticated);
            }
            else
            {
                return new Permission[0];
            }
        }


        internal static IPermission[] GetDataPermissions(IDataHubPrincipal principal, string domainName, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetDataPermissions(domainName, allowUnauthenticated);
            }
            else
            {
                return new Permission[0];
            }
        }


        internal static IPermission[] GetWebPermissions(IDataHubPrincipal principal, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetWebPermissions(allowUnauthenticated);
            }
            else
            {
                return new Permission[0];
            }
        }


        internal static IPermission[] GetWebPermissions(IDataHubPrincipal principal, string path, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetWebPermissions(path, allowUnauthenticated);
            }
            else
            {
                return new Permission[0];
            }
        }

        #endregion // Get Permissions


        #region Get Specific Permissions

        internal static IPermission GetDataHubPermission(IDataHubPrincipal principal, string permissionName, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetDataHubPermission(permissionName, allowUnauthenticated);
            }
            else
            {
                // A null principal is treated as having no such permission.
                return null;
            }
        }


        internal static IPermission GetDataPermission(IDataHubPrincipal principal, string domainName, string permissionName, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetDataPermission(domainName, permissionName, allowUnauthenticated);
            }
            else
            {
                return null;
            }
        }


        internal static IPermission GetWebPermission(IDataHubPrincipal principal, string path, string permissionName, bool allowUnauthenticated = false)
        {
            if (principal != null)
            {
                return principal.GetWebPermission(path, permissionName, allowUnauthenticated);
            }
            else
            {
                return null;
            }
        }

        #endregion // Get Specific Permissions


        #region Has permission

        internal static bool HasDataHubPermission(IDataHubPrincipal principal, string permissionName, bool allowUnauthenticated = false)
        {
            // Short-circuit evaluation means a null principal is never dereferenced and yields
            // false.
            return (principal != null) && (principal.HasDataHubPermission(permissionName, allowUnauthenticated));
        }


        internal static bool HasDataPermission(IDataHubPrincipal principal, string domainName, string permissionName, bool allowUnauthenticated = false)
        {
            return (principal != null) && (principal.HasDataPermission(domainName, permissionName, allowUnauthenticated));
        }


        internal static bool HasWebPermission(IDataHubPrincipal principal, string path, string permissionName, bool allowUnauthenticated = false)
        {
            return (principal != null) && (principal.HasWebPermission(path, permissionName, allowUnauthenticated));
        }

        #endregion // Has permission


        internal static bool IsAuthorizedForWebPath(IDataHubPrincipal principal, string path, bool allowUnauthenticated = false)
        {
            if (principal == null)
            {
                return false;
            }

            // Any permission found for the path authorizes it, whatever its value. A null or empty
            // result denies access.
            IPermission[] permissions = principal.GetWebPermissions(path, allowUnauthenticated);
            return permissions != null && permissions.Length > 0;
        }

        #endregion // Static Methods


        #region Attributes

        /// <summary>Gets an object representing the Value as its specified DataType.</summary>
        public object ValueAsDataType
        {
            get
            {
                // When DataType is null the result is the boxed int 0, not a bool or a DateTime.
                // Callers that cast must allow for this.
                object indexes = 0;
                if (DataType != null)
                {
                    // The type name is matched without regard to case, so "Boolean" and "BOOLEAN"
                    // both work here.
                    switch (DataType.ToLowerInvariant())
                    {
                        case "boolean":
                            if (Value == null)
                            {
                                indexes = false;
                            }
                            else
                            {
                                int intVal;
                                bool boolVal;

                                // Integers are tried before bool literals. "0" gives false, while
                                // "1" and "-3" give true. Text such as "yes" parses as neither and
                                // gives false.
                                if (int.TryParse(Value, out intVal))
                                {
                                    indexes = Convert.ToBoolean(intVal);
                                }
                                else if (bool.TryParse(Value, out boolVal))
                                {
                                    indexes = boolVal;
                                }
                                else
                                {
                                    indexes = false;
                                }
                            }
                            break;
                        case "datetime":
                            if (Value == null)
                            {
                                indexes = DateTime.MinValue;
                            }
                            else
                            {
                                DateTime dateVal;
                                // DateTime.TryParse uses the current culture, so the same text can
                                // parse differently on different machines. Text that does not
                                // parse gives DateTime.MinValue.
                                if (DateTime.TryParse(Value, out dateVal))
                                {
                                    indexes = dateVal;
                                }
                                else
                                {
                                    indexes = DateTime.MinValue;
                                }
                            }
                            break;
                        case "integer":
                            if (Value == null)
                            {
                                indexes = 0;
                            }
                            else
                            {
                                int intVal;
                                // Text that does not parse, such as "1.5" or a value too large for
                                // Int32, gives 0.
                                if (int.TryParse(Value, out intVal))
                                {
                                    indexes = intVal;
                                }
                                else
                                {
                                    indexes = 0;
                                }
                            }
                            break;
                        default:
                            // Types such as "real" or "string" are accepted by CombinePermissions
                            // but make this getter throw.
                            throw new SecurityInfrastructureException(
                                string.Format("Unexpected Permission.DataType ({0}).", DataType));
                    }

                }
                return indexes;
            }
        }

        #endregion attributes


        #region Utility Methods

        /// <summary>Converts a set of permission values to an array of boolean values.</summary>
        /// <param name="permissions">The permissions to convert.</param>
        /// <param name="permissionNames">The permissions names to find.</param>
        /// <returns>The array of boolean values or null.</returns>
        internal static bool[] ConvertToBooleanArray(IPermission[] permissions, string[] permissionNames)
        {
            // A null input gives null, not an empty array. An empty permissionNames array gives an
            // empty array.
            if (permissions == null || permissionNames == null)
            {
                return null;
            }

            // Initialize the boolean array.
            bool[] indexes = new bool[permissionNames.Length];

            // Find each permission name and set its value.
            for (int i = 0; i < indexes.Length; i++)
            {
                // Each element is cast to Permission. Any other IPermission implementation throws
                // InvalidCastException here.
                foreach (Permission permission in permissions)
                {
                    // Names match without regard to case. The first match wins, and a name with no
                    // match stays false.
                    if (permission.Name.Equals(permissionNames[i], StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A matching permission that is not boolean yields false rather than
                        // throwing.
                        indexes[i] = permission.DataType.Equals("boolean", StringComparison.InvariantCultureIgnoreCase) ?
                            (bool)permission.ValueAsDataType : false;
                        break;
                    }
                }
            }

            // Return the result.
            return indexes;
        }


        /// <summary>Combines the permissions.</summary>
        /// <param name="permissions">The permissions.</param>
        /// <returns>The set of combined permissions.</returns>
        internal static List<Permission> CombinePermissions(List<Permission> permissions)
        {
            // A null or empty list is returned as it is, so the result can be null.
            if (permissions == null || permissions.Count == 0)
            {
                return permissions;
            }

            // List the permissions by unique permission id.
            Dictionary<Guid, Permission> permissionMap = new Dictionary<Guid, Permission>();
            Dictionary<Guid, List<object>> valuesMap = new Dictionary<Guid, List<object>>();

            foreach (Permission permission in permissions)
            {
                // The first permission seen for each Id supplies the name, category and scope of
                // the merged result. Later duplicates contribute only their values.
                if (!permissionMap.ContainsKey(permission.Id))
                {
                    permissionMap.Add(permission.Id, permission);
                }

                if (!valuesMap.ContainsKey(permission.Id))
                {
                    valuesMap.Add(permission.Id, new List<object>());
                }
                // Every value is collected, duplicates included. This matters for Sum, where "2"
                // granted twice adds up to 4.
                valuesMap[permission.Id].Add(permission.Value);
            }

            // Combine the permission values into the map.
            List<Permission> results = new List<Permission>();
            foreach (Guid id in permissionMap.Keys)
            {
                // The cache is looked up by the permission's own Id.
                object[] permissionType = m_PermissionTypesCache.FindById(id);

                // Ensure we have the permission type in the cache. If not, force a refresh and try again.
                if (permissionType == null)
                {
                    SecurityManager.LogMessage(LogLevel.Warning, string.Format(
                        "Permission {0} [{1}] is not defined. Refreshing cache...", permissionMap[id].Name, id), true);

                    // An unknown Id triggers at most one cache reload per Id. If the second lookup
                    // also fails, the method throws.
                    RefreshPermissionTypesCache();
                    permissionType = m_PermissionTypesCache.FindById(id);
                }

                // If we still don't have the permission type defined in the db, assume config problem.
                if (permissionType == null)
                {
                    throw new SecurityInfrastructureException(string.Format(
                        "Unable to combine permission values. PermissionType {0} is not defined.", id));
                }

                // Ensure we have the required columns from the cache data.
                int dataTypeCol = m_PermissionTypesCache.GetColumnIndex("DataType");
                int combineTypeCol = m_PermissionTypesCache.GetColumnIndex("CombineType");
                if (dataTypeCol < 0 || combineTypeCol < 0)
                {
                    throw new SecurityInfrastructureException(
                        "Unable to combine permission values. 'DataType' and/or 'CombineType' columns are missing from the cached PermissionTypes.");
                }

                // Save the combined value back to the permission value.
                string dataType = permissionType[dataTypeCol] as string;
                string combineType = permissionType[combineTypeCol] as string;
                object combinedValue = CombinePermissions(dataType, combineType, valuesMap[id].ToArray());
                // This writes the merged value into the permission instance that came from the
                // input list, so the caller's objects change too. A null result, such as from an
                // unlisted data type, is stored as "".
                permissionMap[id].Value = combinedValue == null ? "" : combinedValue.ToString();
            }

            // Sort as results as we return them.
            return new List<Permission>(permissionMap.Values).OrderBy(p => p.PermissionType).ThenBy(p => p.Category).ThenBy(p => p.Name).ToList();
        }


        #region COMBINE PERMISSIONS

        private static object CombinePermissions(string dataType, string combineType, object[] values)
        {
            // No values means no combined value. The caller stores that as "".
            if (values == null || values.Length == 0)
            {
                return null;
            }

            // Matching is case-sensitive here, unlike ValueAsDataType. "DateTime" must keep that
            // capitalization, and "Boolean" falls to the default and returns null.
            switch (dataType)
            {
                case "boolean": return CombinePermissions_Boolean(combineType, values);
                case "DateTime": return CombinePermissions_DateTime(combineType, values);
                case "integer": return CombinePermissions_Integer(combineType, values);
                case "real": return CombinePermissions_Real(combineType, values);
                case "string": return CombinePermissions_String(combineType, values);
                default: return null;
            }
        }
        

        /// <summary>
        /// AnyFalse starts at true and ANDs each value in, so a single false wins. AnyTrue starts
        /// at false and ORs, so a single true wins. Example: AnyFalse over "1" and "0" gives false.
        /// </summary>
        private static bool CombinePermissions_Boolean(string combineType, object[] values)
        {
            // initial value determined by combine type.
            bool result = false;
            switch (combineType)
            {
                case "AnyFalse": result = true; break;
                case "AnyTrue": result = false; break;
                // Any other combine type throws before any value is read. The message names the
                // type as "Boolean".
                default: throw new SecurityInfrastructureException(string.Format("CombineType '{0}' not supported for DataType '{1}'.",
                    combineType.ToString(), result.GetType().Name));
            }

            // now combine the values.
            foreach (object value in values)
            {
                bool val = ParseBoolean(value as string);
                switch (combineType)
                {
                    case "AnyFalse": result &= val; break;
                    case "AnyTrue": result |= val; break;
                    default: continue;
                }
            }

            return result;
        }


        /// <summary>
        /// Accepts "true", "t", "false" and "f" in any case, then any integer, where non-zero is
        /// true. Null and any other text give false.
        /// </summary>
        private static bool ParseBoolean(string value)
        {
            if (value == null)
            {
                return false;
            }

            // check for text literals first.
            value = value.ToLowerInvariant();
            if (value == "true" || value == "t")
            {
                return true;
            }
            else if (value == "false" || value == "f")
            {
                return false;
            }

            // check for boolean whose value is really an integer (i.e. non-zero == true).
            int val;
            if (int.TryParse(value, out val))
            {
                // true if val != 0, false if val == 0
                return (val != 0);
            }

            // default (shouldn't get here).
            return false;
        }
        

        /// <summary>
        /// The starting value is the opposite extreme, so the first parseable date always replaces
        /// it. When no value parses, Highest returns DateTime.MinValue and Lowest returns
        /// DateTime.MaxValue.
        /// </summary>
        private static DateTime CombinePermissions_DateTime(string combineType, object[] values)
        {
            // initial value determined by combine type.
            DateTime result = DateTime.MinValue;
            switch (combineType)
            {
                case "Highest": result = DateTime.MinValue; break;
                case "Lowest": result = DateTime.MaxValue; break;
                default: throw new SecurityInfrastructureException(string.Format("CombineType '{0}' not supported for DataType '{1}'.",
                    combineType.ToString(), result.GetType().Name));
            }

            // now combine the values.
            foreach (object value in values)
            {
                DateTime val;
                // Values that are not strings, or text that does not parse, are skipped and do not
                // reset the result.
                if (DateTime.TryParse(value as string, out val))
                {
                    switch (combineType)
                    {
                        case "Highest": if (val > result) { result = val; } break;
                        case "Lowest": if (val <= result) { result = val; } break;
                        default: continue;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// An unknown combine type does not throw here. It leaves the result at 0, which is then
        /// returned.
        /// </summary>
        private static int CombinePermissions_Integer(string combineType, object[] values)
        {
            // initial value determined by combine type.
            int result = 0;
            switch (combineType)
            {
                case "AnyFalse": result = 1; break;
                case "AnyTrue": result = 0; break;
                // When no value parses, Highest returns int.MinValue and Lowest returns
                // int.MaxValue.
                case "Highest": result = int.MinValue; break;
                case "Lowest": result = int.MaxValue; break;
                case "Sum": result = 0; break;
            }

            // now combine the values.
            foreach (object value in values)
            {
                int val; 
                if (int.TryParse(value as string, out val))
                {
                    switch (combineType)
                    {
                        // AnyFalse and AnyTrue return 1 or 0 rather than a bool. Example: AnyTrue
                        // over "0" and "5" gives 1.
                        case "AnyFalse": if (val == 0) { result = 0; } break;
                        case "AnyTrue": if (val != 0) { result = 1; } break;
                        case "Highest": if (val > result) { result = val; } break;
                        case "Lowest": if (val <= result) { result = val; } break;
                        // Addition is unchecked by default, so a sum beyond int.MaxValue wraps
                        // around to a negative number instead of throwing.
                        case "Sum": result += val; break;
                        default: continue;
                    }
                }
            }

            return result;
        }


        private static double CombinePermissions_Real(string combineType, object[] values)
        {
            // initial value determined by combine type.
            double result = 0;
            // An unknown combine type leaves the result at 0, as in the integer version.
            switch (combineType)
            {
                case "AnyFalse": result = 1; break;
                case "AnyTrue": result = 0; break;
                case "Highest": result = double.MinValue; break;
                case "Lowest": result = double.MaxValue; break;
                case "Sum": result = 0; break;
            }

            // now combine the values.
            foreach (object value in values)
            {
                double val;
                // Each value is parsed as a double. Text that does not parse is skipped.
                if (double.TryParse(value as string, out val))
                {
                    switch (combineType)
                    {
                        case "AnyFalse": if (val == 0) { result = 0; } break;
                        case "AnyTrue": if (val != 0) { result = 1; } break;
                        case "Highest": if (val > result) { result = val; } break;
                        case "Lowest": if (val <= result) { result = val; } break;
                        case "Sum": result += val; break;
                        default: continue;
                    }
                }
            }

            return result;
        }
        

        /// <summary>
        /// Only Highest, Lowest and Sum are accepted. Any other combine type throws before any
        /// value is read.
        /// </summary>
        private static string CombinePermissions_String(string combineType, object[] values)
        {
            // initial value determined by combine type.
            string result = null;
            if (combineType == "Highest" ||
                combineType == "Lowest" ||
                combineType == "Sum")
            {
                result = string.Empty;
            }
            else
            {
                throw new SecurityInfrastructureException(string.Format("CombineType '{0}' not supported for DataType '{1}'.",
                    combineType, typeof(string).Name));
            }

            // now combine the values.
            foreach (object value in values)
            {
                string val = value as string;
                // Null and empty values are skipped for every mode.
                if (!string.IsNullOrEmpty(val))
                {
                    switch (combineType)
                    {
                        // string.Compare is culture-sensitive. Because any non-empty string sorts
                        // after "", the first non-empty value always becomes the Highest.
                        case "Highest": if (string.Compare(val, result) > 0) { result = val; } break;
                        // The first non-empty value replaces the starting "", then lower values
                        // replace it.
                        case "Lowest": if (result.Length == 0 || string.Compare(val, result) < 0) { result = val; } break;
                        // Values are joined with no separator. Example: "ab" and "cd" give "abcd".
                        case "Sum": result += val; break;
                        default: continue;
                    }
                }
            }

            return result;
        }

        #endregion // COMBINE PERMISSIONS


        #region PERMISSION COMPARISONS

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0",
            Justification = "p1 is validated but compiler can't tell due to Boolean logic.")]
        private static bool IsSameContext(Permission p1, Permission p2)
        {
            // Only the type and scope are compared, not the name or value. Two different rights on
            // the same domain count as the same context.
            return (p1.PermissionType == p2.PermissionType &&
                    p1.DataDomainId == p2.DataDomainId &&
                    p1.DataDomain == p2.DataDomain &&
                    p1.WebPath == p2.WebPath);
        }

        #endregion // PERMISSION COMPARISONS


        #region Permission Mapping

        internal static bool DoesPermissionExist(string cloudPermissionName)
        {
            // The lookup ignores case. Only the keys of the map are searched.
            return PermissionMapHelpers.CloudToSqlitePermissionMap.Keys.Any(x => x.Equals(cloudPermissionName, StringComparison.InvariantCultureIgnoreCase));
        }

        internal static bool DoesDataPermissionExist(string cloudPermissionName)
        {
            return PermissionMapHelpers.CloudToSqliteDataPermissionMap.Keys.Any(x => x.Equals(cloudPermissionName, StringComparison.InvariantCultureIgnoreCase));
        }

        internal static bool DoesWebPermissionExist(string cloudPermissionName)
        {
            return PermissionMapHelpers.CloudToSqliteWebPermissionMap.Keys.Any(x => x.Equals(cloudPermissionName, StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion // Permission Mapping

        #endregion Utility Methods


        #region ToString

        /// <summary>Returns a <see cref="string"/> that represents this instance.</summary>
        /// <returns>A <see cref="string"/> that represents this instance.</returns>
        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>Returns a string representation of this Permission.</summary>
        /// <param name="includePermissionType">include the permissione type (e.g. DataHub, Data, Web).</param>
        /// <returns>A string that represents the permission.</returns>
        public string ToString(bool includePermissionType)
        {
            // the default formats string (prefix includes category).
            string format = "[{0}] {1} {2} = {3}";
            // Used for unknown types. Such permissions always show their type so the problem is
            // visible.
            string errorFormat = "Unexpected PermissionType! (" + format + ")";
            string prefix = null; 

            // If we have a DataHub Permission
            if (PermissionType == "DataHub")
            {
                prefix = Category;
            }
            else if (PermissionType == "Data")
            {
                prefix = DataDomain;
            }
            else if (PermissionType == "Web")
            {
                prefix = WebPath;
            }
            else
            {
                format = errorFormat;
                includePermissionType = true;
            }

            // Example: "[Data] Sales Read = 1". With includePermissionType false, the brackets
            // stay empty: "[] Sales Read = 1".
            return string.Format(format,
                (includePermissionType ? PermissionType : null),
                prefix,
                Name,
                Value).Trim();
        }

        #endregion // ToString


        #region Equals

        /// <summary>Determines whether the specified <see cref="object"/> is equal to this instance.</summary>
        /// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object"/> is equal to this instance; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Permission))
            {
                return false;
            }

            // Equality compares the text form, so the type, scope, name and value must match,
            // while Id, Description and DataType are ignored. Two permissions with different Ids
            // can therefore be equal.
            return (ToString(true) == ((Permission)obj).ToString(true));
        }


        /// <summary>Returns a hash code for this instance.</summary>
        /// <returns>A hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Built from the same string as Equals, so equal permissions always hash alike.
            // Changing the Value through CombinePermissions changes the hash of an instance that
            // is already stored in a hashed collection.
            return ToString(true).GetHashCode();
        }
        #endregion // Equals

        #endregion // Methods
    }

}
