using System;
using System.Collections.Generic;
using System.Linq;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Permission management methods.
    /// </summary>
    /// <remarks>
    /// Three main actions can be performed via these methods: permission evaluation and query, setting
    /// permissions, and clearing permissions. The primary goal is to determine whether a given page 
    /// or command is permitted in the current permissions context (as determined by 
    /// <see cref="CurrentPermissionContext"/>).
    /// </remarks>
    public static partial class PermissionManagement
    {
        /// <summary>
        /// Dictionary of all permissions.
        /// </summary>
        private static IDictionary<string, Valrotia.DataHub.Serialization.Permission> m_AllPermissions;
        
        /// <summary>
        /// Dictionary of a subset of permissions that apply directly to the DataHub.
        /// </summary>
        private static IDictionary<string, Valrotia.DataHub.Serialization.Permission> m_DataHubPermissions;

        /// <summary>
        /// Dictionary at each level of the tree that indicates whether or not a permission is defined at the corresponding level.
        /// </summary>
        private static IDictionary<string, IDictionary<string, Valrotia.DataHub.Serialization.Permission>> m_DataPermissions;

        /// <summary>
        /// Dictionary at each level of the tree that indicates whether or not a web-based permission is defined at the corresponding level.
        /// </summary>
        private static IDictionary<string, IDictionary<string, Valrotia.DataHub.Serialization.Permission>> m_WebPermissions;
        
        /// <summary>
        /// Dictionary of web permission contexts that have defined permissions (or are expected to imminently)
        /// </summary>
        private static IDictionary<string, bool> m_AnyWebPermissions;

        /// <summary>
        /// Dictionary of data permission contexts that have defined permissions (or are expected to imminently)
        /// </summary>
        private static IDictionary<string, bool> m_AnyDataPermissions;

        /// <summary>
        /// Dictionary that indicates whether (true) or not (false) a given permission context will inherit permissions from its parents.
        /// </summary>
        private static IDictionary<string, bool> m_PermissionContextsThatInheritPermissions;

        /// <summary>
        /// Current permission context.  Permissions will be assumed to be within this context unless otherwise specified.
        /// </summary>
        /// <example>
        /// CurrentPermissionContext = "/MyApp/MyDir/MyPage3.dhweb" (as an absolute path)
        /// see <see cref="CurrentPermissionContext"/>
        /// </example>
        private static string m_CurrentPermissionContext = null;

        /// <summary>
        /// Occurs when permissions have been cleared.
        /// </summary>
        public static event EventHandler PermissionsCleared;

        /// <summary>
        /// Occurs when permissions change, such as when logging in, logging out, editing an object, etc.
        /// </summary>
        public static event EventHandler<PermissionsEventArgs> PermissionsChanged;

        static PermissionManagement () {
            m_AnyWebPermissions = new Dictionary<string, bool> ();
            m_AnyDataPermissions = new Dictionary<string, bool> ();
            m_PermissionContextsThatInheritPermissions = new Dictionary<string, bool> ();
            m_AllPermissions = new Dictionary<string, Valrotia.DataHub.Serialization.Permission> (StringComparer.InvariantCultureIgnoreCase);
            m_DataHubPermissions = new Dictionary<string, Valrotia.DataHub.Serialization.Permission> (StringComparer.InvariantCultureIgnoreCase);
            m_DataPermissions = new Dictionary<string, IDictionary<string, Valrotia.DataHub.Serialization.Permission>> ();
            m_WebPermissions = new Dictionary<string, IDictionary<string, Valrotia.DataHub.Serialization.Permission>> ();
            m_CurrentPermissionContext = null;
            // Order matters: ValidateCommandPermissions walks DefinedCommands, so the list must be
            // built first.
            BuildListOfDefinedCommands ();
            ValidateCommandPermissions ();
        }

        /// <summary>
        /// Permission context determines where permissions are to be searched.
        /// </summary>
        /// <remarks>
        /// A context that is the user's personal folder, or lies within it, is stored as "My".
        /// When web permissions are path dependent and the context is not yet known, its web permissions
        /// are requested from the DataHub.
        /// </remarks>
        public static string CurrentPermissionContext {
            get {
                return m_CurrentPermissionContext;
            }
            set {
                string newPermissionContext = value;
                if (null != newPermissionContext && null != UserProfile) {
                    // Both the personal folder itself and any path below it collapse to the single
                    // alias "My", so all pages in the user's own folder share one cached set of
                    // web permissions. The "/" suffix keeps a sibling folder whose name merely
                    // begins with the personal folder's name from matching.
                    if (newPermissionContext.Equals (UserProfile.PersonalFolder, StringComparison.InvariantCultureIgnoreCase)) {
                        newPermissionContext = "My";
                    } else {
                        if (newPermissionContext.StartsWith (UserProfile.PersonalFolder + "/", StringComparison.InvariantCultureIgnoreCase)) {
                            newPermissionContext = "My";
                        }
                    }
                }
                // The comparison ignores case, so a context that differs only in letter case from
                // the current one changes nothing: PreviousPermissionContext keeps its value and
                // no web permissions are requested.
                if (string.Equals (m_CurrentPermissionContext, newPermissionContext, StringComparison.InvariantCultureIgnoreCase)) return;
                // The outgoing context is kept before it is overwritten, so it can be restored
                // later.
                PreviousPermissionContext = m_CurrentPermissionContext;
                m_CurrentPermissionContext = newPermissionContext;
                if (null != UserProfile && UserProfile.AreWebPermissionsPathIndependent) {
                    SetInheritedWebPermissionContext (newPermissionContext);
                    // With path-independent permissions nothing is fetched per folder; an empty
                    // DataHubPermissions list on the profile is reported as an error, and the
                    // setter stops there.
                    if (UserProfile.DataHubPermissions.Count == 0) {
                        Trace.TraceError ("CurrentPermissionContext: UserProfile DataHubPermissions are missing.");
                        return;
                    }
                } else {
                    // When web permissions depend on the path, a context seen for the first time
                    // triggers a server request, and the context is then marked as inheriting its
                    // web permissions. Contexts already present are not requested again.
                    if ( ! DoesWebPermissionContextExist (newPermissionContext)) {
                        DataHubConnection.Current.GetWebPermissions (newPermissionContext);
                        SetInheritedWebPermissionContext (newPermissionContext);
                    }
                }
            }
        }

        /// <summary>
        /// Previous permission context is remembered in case of being reset.
        /// </summary>
        public static string PreviousPermissionContext { get; private set; }

        /// <summary>
        /// Gets or sets the current <see cref="UserProfile"/>.
        /// </summary>
        /// <value>
        /// The <see cref="UserProfile"/>, which may be <c>null</c>.
        /// </value>
        public static Valrotia.DataHub.Serialization.UserProfile UserProfile  { get; set; }

        /// <summary>
        /// Invoked early in a session to establish the default permission context.
        /// </summary>
        /// <remarks>
        /// The folder of the start page is preferred when it may be viewed. Otherwise the personal folder of the
        /// current user is used when it may be viewed. Failing both, the first web path found in the cached
        /// permissions that permits viewing pages becomes the context.
        /// </remarks>
        /// <param name="startPage">
        /// Start page configuration that defines a preferred permission context
        /// </param>
        public static void InitializePermissionContext (PageConfig startPage) {
            // The field is cleared directly, bypassing the setter, so the assignments below always
            // count as a change and are never skipped because they equal a stale context.
            m_CurrentPermissionContext = null;
            // Both checks are evaluated before either is used; the personal folder check is
            // guarded because UserProfile may be null.
            bool personalFolderHasPageViewPermissions = (null != UserProfile) && HasWebPermission(UserProfile.PersonalFolder, "WebRunMode_ViewPage");
            bool startPageAcceptable = (null != startPage) && (HasWebPermission(startPage.Folder, "WebRunMode_ViewPage"));
            if (startPageAcceptable) {
                CurrentPermissionContext = startPage.Folder;
                return;
            } 
            if (personalFolderHasPageViewPermissions) {
                CurrentPermissionContext = UserProfile.PersonalFolder;
                return;
            }
            // Last resort: the first web permission named "WebRunMode_ViewPage" that is permitted
            // supplies the context. Which one is first follows the dictionary's enumeration order.
            // If none qualifies, the context stays null.
            if (0 != m_AllPermissions.Count) {
                foreach (Valrotia.DataHub.Serialization.Permission permission in m_AllPermissions.Values) {
                    if (Valrotia.DataHub.Security.PermissionType.Web == permission.PermissionTypeAsEnum) {
                        if (permission.Name == "WebRunMode_ViewPage") {
                            if (permission.IsPermitted) {
                                CurrentPermissionContext = permission.WebPath;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Confirms that the identity specification passed in actually matches the intended organization and userName.
        /// </summary>
        public static bool ConfirmIdentityMatch (string identity, string organizationName, string userName) {
            string parsedOrganization;
            string parsedUser;
            // A userName of the form "organization/user" overrides the organizationName argument,
            // so both "Org/Bob" and ("Org", "Bob") compare against the identity "Org/Bob",
            // ignoring case.
            if (ParseOrganizationAndUser (userName, out parsedOrganization, out parsedUser)) {
                organizationName = parsedOrganization;
                userName = parsedUser;
            }
            return string.Format("{0}/{1}", organizationName, userName).Equals(identity, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Parse a string that may indicate an embedded organization ("WebLogin" and "WebLogout" use this format).
        /// </summary>
        /// <returns>True if valid</returns>
        private static bool ParseOrganizationAndUser (string identity, out string organization, out string user) {
            if (!identity.Contains("/")) {
                organization = null;
                user = null;
                return false;
            }
            // Only the first two segments are used; in "a/b/c" the "c" is dropped. A leading slash
            // gives an empty organization.
            string[] concatenated = identity.Split(new string[] { "/" }, StringSplitOptions.None );
            organization = concatenated[0];
            user = concatenated[1];
            return true;
        }

        /// <summary>
        /// Temporarily clear all currently cached permissions.
        /// </summary>
        /// <remarks>
        /// Normally called before adjusting page permissions.
        /// </remarks>
        public static void ClearPermissions () {
            // Only m_AllPermissions is emptied; the per-context dictionaries keep their contents
            // until the next SetPermissions call. With the count at zero,
            // AwaitingInitialPermissions returns true again.
            m_AllPermissions.Clear ();
            if (null != PermissionsCleared) {
                PermissionsCleared.Invoke (typeof(PermissionManagement), EventArgs.Empty);
            }
        }

        /// <summary>
        /// Indicates whether we think we should wait for more permissions.
        /// </summary>
        /// <returns>True if waiting for permissions</returns>
        public static bool AwaitingInitialPermissions () {
            return (0 == m_AllPermissions.Count);
        }

        /// <summary>
        /// Invoked asynchronously to update page permissions.
        /// </summary>
        /// <remarks>
        /// Overall, process is to load page permissions into m_AllPermissions, then notify listeners
        /// of the permissions that were added or changed.
        /// </remarks>
        public static void SetPermissions (Valrotia.DataHub.Serialization.PermissionRecord permissionRecord) {
            int originalCount = m_AllPermissions.Count;
            var permissionsFromRecord = new List<Valrotia.DataHub.Serialization.Permission> ();
            // All derived lookups and the "any permissions" markers are rebuilt from scratch on
            // every record, while m_AllPermissions is merged instead of replaced, so permissions
            // that are absent from this record stay cached.
            m_DataHubPermissions.Clear ();
            m_DataPermissions.Clear();
            m_WebPermissions.Clear();
            m_AnyWebPermissions.Clear ();
            m_AnyDataPermissions.Clear ();
            foreach (Valrotia.DataHub.Serialization.Permission permission in permissionRecord.Permissions) {
                if (Valrotia.DataHub.Security.PermissionType.Web == permission.PermissionTypeAsEnum) {
                    // Every web path named in the record loses its inherited-context marking
                    // before the merge.
                    ClearInheritedWebPermissionContext (permission.WebPath);
                }
                if (m_AllPermissions.ContainsKey (permission.Key)) {
                    // A permission equal to the cached one is skipped, so listeners are told only
                    // about entries that were added or really changed. Keys match without regard
                    // to case.
                    if (m_AllPermissions[permission.Key].Equals(permission)) continue;
                    m_AllPermissions[permission.Key] = permission;
                    permissionsFromRecord.Add(permission);
                }
                else {
                    m_AllPermissions.Add(permission.Key, permission);
                    permissionsFromRecord.Add(permission);
                }
            }
            int newCount = m_AllPermissions.Count;
            // Listeners are also notified when nothing changed but every cached permission reports
            // IsUpdated; this is also true when the cache is empty, because All returns true for
            // no elements.
            bool allPermissionsUpdated = (m_AllPermissions.All(permKeyVal => permKeyVal.Value.IsUpdated));
            if (null != PermissionsChanged) {
                if (0 < permissionsFromRecord.Count || allPermissionsUpdated) {
                    // The event carries the counts from before and after the merge; for example,
                    // 10 cached plus 3 new keys gives originalCount 10 and newCount 13.
                    PermissionsChanged.Invoke(typeof(PermissionManagement), new PermissionsEventArgs(permissionsFromRecord, originalCount, newCount, null));
                }
            }
        }

        /// <summary>
        /// Defined commands are contained in <see cref="Literals.UI.Commands"/>.
        /// </summary>
        /// <remarks>
        /// We extract all of these commands to make sure that developers are always aware of all commands that can 
        /// possibly affect the system.
        /// </remarks>
        public static System.Collections.Generic.List<string> DefinedCommands { get; private set; }

        /// <summary>
        /// Builds an array of all defined commands so that we can visually warn programmers when a command isn't
        /// explicitly noted in our list.
        /// </summary>
        private static void BuildListOfDefinedCommands () {
            DefinedCommands = new System.Collections.Generic.List<string> ();
            foreach (var commandType in typeof(Literals.UI.Commands).GetNestedTypes (System.Reflection.BindingFlags.Public)) {
                foreach (var field in commandType.GetFields (
                         System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static
                ).Where (
                        fieldInfo => fieldInfo.IsLiteral && !fieldInfo.IsInitOnly && null != fieldInfo.GetRawConstantValue ()
                )) {
                    var value = field.GetValue (commandType) as string;
                    // Values without the "COMMAND_" prefix, and values ending in "_" (such as
                    // "COMMAND_FILE_"), are not recorded as commands. The value is read with "as
                    // string", so a non-string constant would become null here.
                    if ( ! value.StartsWith ("COMMAND_")) continue;
                    if (value.EndsWith ("_")) continue;
                    DefinedCommands.Add (value);
                }
            }
        }

        /// <summary>
        /// Make sure that command permissions are consistent.
        /// </summary>
        /// <remarks>
        /// Because poorly formatted strings can have major side effects, we specifically search for these
        /// and emit notifications to the debug custom listener when something is out of sorts.
        /// </remarks>
        private static void ValidateCommandPermissions () {
            foreach (string commandName in DefinedCommands) {
                // The result is discarded; the call runs only so that trace messages are emitted
                // for each defined command. At this point UserProfile has not been set and the
                // permission caches are empty.
                HasCommandPermission (commandName, true);
            }
        }

        /// <summary>
        /// Indicates whether a command name is "recognized" in the context of DefinedCommands.
        /// </summary>
        /// <remarks>
        /// Used by the command editor to know when to offer to select or create permissions for the command.
        /// </remarks>
        public static bool IsCommandRecognized (string commandName) {
            // Matching ignores case, while DefinedCommands was filtered by a case-sensitive
            // "COMMAND_" prefix.
            return DefinedCommands.Contains (commandName, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Determine whether command is enabled in the current context for the current user.
        /// </summary>
        public static bool HasCommandPermission (string commandName, bool emitTraceMessages = false) {
            return HasCommandPermission (commandName, (PageConfig) null, (EditableObjectConfig) null, emitTraceMessages);
        }
    }
}
