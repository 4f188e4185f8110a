/*
 * Declares the public events of DataHubConnection, its constructors, the static handling of the
 * primary connection and the forwarding of events from the underlying DataConnection. Each event
 * keeps its handlers in a private delegate field that add and remove update with a lock-free
 * compare-and-swap loop. SetPrimaryConnection is the only shown writer of the static
 * m_DataHubConnectionInstance. It detaches the forwarding handlers from the old primary's m_Conn
 * and attaches them to the new one's, so only the primary wrapper receives DataConnection events.
 * Current and IsPrimaryConnection read that same static field. GetApplicationHostSource lazily
 * builds and caches a host Uri in a second static field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Wrapper for connections to the database (based on DataConnection).  Allows us to create
    /// multiple connections to the database.  Based on UserControl, so that host Silverlight
    /// Application can control connection codebehind connection events.
    /// </summary>
    public partial class DataHubConnection : UserControl, IAsyncReadQueueConnection
    {
        /// <summary>
        /// Event raised when login fails.
        /// </summary>
        private EventHandler<LoginArgs> m_LoginFailed;
        /// <summary>
        /// Custom accessors let handlers be added and removed from any thread without a lock; every
        /// event in this file follows the same two-loop pattern over its own private field.
        /// </summary>
        public event EventHandler<LoginArgs> LoginFailed
        {
            // Builds the new invocation list from a snapshot and publishes it only if no other
            // thread replaced the field in the meantime, retrying otherwise.
            add
            {
                // Reading the field once into a local gives a stable snapshot; all later
                // comparisons are against this copy, not the live field.
                EventHandler<LoginArgs> eventHandler = this.m_LoginFailed;
                EventHandler<LoginArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Delegates are immutable, so Combine returns a new list and leaves the
                    // snapshot untouched; combining onto a null snapshot simply yields value
                    // itself.
                    EventHandler<LoginArgs> value2 = (EventHandler<LoginArgs>)Delegate.Combine(eventHandler2, value);
                    // CompareExchange stores value2 only when the field still equals eventHandler2
                    // and always returns what the field held before; an unequal result means
                    // another thread won the race, and the loop repeats with that newer list.
                    eventHandler = Interlocked.CompareExchange<EventHandler<LoginArgs>>(ref this.m_LoginFailed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            // Mirrors add, using Delegate.Remove in place of Combine; if value is not in the list,
            // the field is written back unchanged, and removing the last remaining handler leaves
            // the field null.
            remove
            {
                EventHandler<LoginArgs> eventHandler = this.m_LoginFailed;
                EventHandler<LoginArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Delegate.Remove drops only the last occurrence of value, so for a list of A,
                    // B, A, removing A leaves A, B; a handler added twice needs two removals.
                    EventHandler<LoginArgs> value2 = (EventHandler<LoginArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<LoginArgs>>(ref this.m_LoginFailed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Event raised when userprofile successfully loaded.
        /// </summary>
        private EventHandler<UserProfileArgs> m_UserProfileLoaded;
        /// <summary>
        /// Same lock-free pattern; handlers receive UserProfileArgs, and the backing field stays
        /// null until the first handler is added.
        /// </summary>
        public event EventHandler<UserProfileArgs> UserProfileLoaded
        {
            add
            {
                EventHandler<UserProfileArgs> eventHandler = this.m_UserProfileLoaded;
                EventHandler<UserProfileArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<UserProfileArgs> value2 = (EventHandler<UserProfileArgs>)Delegate.Combine(eventHandler2, value);
                    // On a lost race the returned list already holds the other thread's change, so
                    // the next pass combines onto it instead of overwriting it.
                    eventHandler = Interlocked.CompareExchange<EventHandler<UserProfileArgs>>(ref this.m_UserProfileLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<UserProfileArgs> eventHandler = this.m_UserProfileLoaded;
                EventHandler<UserProfileArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<UserProfileArgs> value2 = (EventHandler<UserProfileArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<UserProfileArgs>>(ref this.m_UserProfileLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Event raised when permissions fail to load.
        /// </summary>
        private EventHandler<PermissionsLoadedArgs> m_PermissionsFailed;
        /// <summary>
        /// Handlers for PermissionsFailed receive PermissionsLoadedArgs, the same argument type a
        /// successful load would use.
        /// </summary>
        public event EventHandler<PermissionsLoadedArgs> PermissionsFailed
        {
            add
            {
                EventHandler<PermissionsLoadedArgs> eventHandler = this.m_PermissionsFailed;
                EventHandler<PermissionsLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<PermissionsLoadedArgs> value2 = (EventHandler<PermissionsLoadedArgs>)Delegate.Combine(eventHandler2, value);
                    // For example, if two threads add handlers A and B at once, both snapshot an
                    // empty list; one swap succeeds and stores A, the other sees A returned,
                    // loops, and stores A plus B, so neither handler is lost.
                    eventHandler = Interlocked.CompareExchange<EventHandler<PermissionsLoadedArgs>>(ref this.m_PermissionsFailed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<PermissionsLoadedArgs> eventHandler = this.m_PermissionsFailed;
                EventHandler<PermissionsLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    // Passing a null value makes Remove return the snapshot itself, so the swap
                    // succeeds on the first pass without changing anything.
                    EventHandler<PermissionsLoadedArgs> value2 = (EventHandler<PermissionsLoadedArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<PermissionsLoadedArgs>>(ref this.m_PermissionsFailed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Event raised when user password change succeeded
        /// </summary>
        private EventHandler m_UserPasswordChangeSucceeded;
        /// <summary>
        /// Uses the non-generic EventHandler, so subscribers get a plain EventArgs with no status
        /// details, unlike the failure event below.
        /// </summary>
        public event EventHandler UserPasswordChangeSucceeded
        {
            add
            {
                EventHandler eventHandler = this.m_UserPasswordChangeSucceeded;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.m_UserPasswordChangeSucceeded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler eventHandler = this.m_UserPasswordChangeSucceeded;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.m_UserPasswordChangeSucceeded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Event raised when user password change failed
        /// </summary>
        private EventHandler<StatusEventArgs> m_UserPasswordChangeFailed;
        /// <summary>
        /// The failure counterpart carries StatusEventArgs, so handlers can read details about the
        /// failed password change.
        /// </summary>
        public event EventHandler<StatusEventArgs> UserPasswordChangeFailed
        {
            add
            {
                EventHandler<StatusEventArgs> eventHandler = this.m_UserPasswordChangeFailed;
                EventHandler<StatusEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<StatusEventArgs> value2 = (EventHandler<StatusEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<StatusEventArgs>>(ref this.m_UserPasswordChangeFailed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<StatusEventArgs> eventHandler = this.m_UserPasswordChangeFailed;
                EventHandler<StatusEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<StatusEventArgs> value2 = (EventHandler<StatusEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<StatusEventArgs>>(ref this.m_UserPasswordChangeFailed, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Raised when ContentItemList has been loaded.
        /// </summary>
        private EventHandler<ContentItemListLoadedArgs> m_ContentItemListLoaded;
        /// <summary>
        /// Handlers receive ContentItemListLoadedArgs; the field follows the same
        /// null-until-subscribed rule as the others.
        /// </summary>
        public event EventHandler<ContentItemListLoadedArgs> ContentItemListLoaded
        {
            add
            {
                EventHandler<ContentItemListLoadedArgs> eventHandler = this.m_ContentItemListLoaded;
                EventHandler<ContentItemListLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ContentItemListLoadedArgs> value2 = (EventHandler<ContentItemListLoadedArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ContentItemListLoadedArgs>>(ref this.m_ContentItemListLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<ContentItemListLoadedArgs> eventHandler = this.m_ContentItemListLoaded;
                EventHandler<ContentItemListLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ContentItemListLoadedArgs> value2 = (EventHandler<ContentItemListLoadedArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ContentItemListLoadedArgs>>(ref this.m_ContentItemListLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised when content item has been loaded.
        /// </summary>
        private EventHandler<ContentItemLoadedArgs> m_ContentItemLoaded;
        /// <summary>
        /// Single-item counterpart of ContentItemListLoaded, carrying ContentItemLoadedArgs.
        /// </summary>
        public event EventHandler<ContentItemLoadedArgs> ContentItemLoaded
        {
            add
            {
                EventHandler<ContentItemLoadedArgs> eventHandler = this.m_ContentItemLoaded;
                EventHandler<ContentItemLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ContentItemLoadedArgs> value2 = (EventHandler<ContentItemLoadedArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ContentItemLoadedArgs>>(ref this.m_ContentItemLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<ContentItemLoadedArgs> eventHandler = this.m_ContentItemLoaded;
                EventHandler<ContentItemLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ContentItemLoadedArgs> value2 = (EventHandler<ContentItemLoadedArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ContentItemLoadedArgs>>(ref this.m_ContentItemLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised when Pages have been loaded.
        /// </summary>
        private EventHandler<PagesLoadedArgs> m_PagesLoaded;
        /// <summary>
        /// Handlers receive PagesLoadedArgs; add and remove repeat the snapshot, build and swap
        /// loop.
        /// </summary>
        public event EventHandler<PagesLoadedArgs> PagesLoaded
        {
            add
            {
                EventHandler<PagesLoadedArgs> eventHandler = this.m_PagesLoaded;
                EventHandler<PagesLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<PagesLoadedArgs> value2 = (EventHandler<PagesLoadedArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<PagesLoadedArgs>>(ref this.m_PagesLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<PagesLoadedArgs> eventHandler = this.m_PagesLoaded;
                EventHandler<PagesLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<PagesLoadedArgs> value2 = (EventHandler<PagesLoadedArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<PagesLoadedArgs>>(ref this.m_PagesLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised when ControlList has been loaded.
        /// </summary>
        private EventHandler<ControlsLoadedArgs> m_ControlListLoaded;
        /// <summary>
        /// The public name is ControlListLoaded, while the argument type is ControlsLoadedArgs.
        /// </summary>
        public event EventHandler<ControlsLoadedArgs> ControlListLoaded
        {
            add
            {
                EventHandler<ControlsLoadedArgs> eventHandler = this.m_ControlListLoaded;
                EventHandler<ControlsLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ControlsLoadedArgs> value2 = (EventHandler<ControlsLoadedArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ControlsLoadedArgs>>(ref this.m_ControlListLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<ControlsLoadedArgs> eventHandler = this.m_ControlListLoaded;
                EventHandler<ControlsLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<ControlsLoadedArgs> value2 = (EventHandler<ControlsLoadedArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<ControlsLoadedArgs>>(ref this.m_ControlListLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Raised when user settings have been loaded.
        /// </summary>
        private EventHandler<UserSettingsLoadedArgs> m_UserSettingsLoaded;
        /// <summary>
        /// Handlers receive UserSettingsLoadedArgs through the same thread-safe accessors.
        /// </summary>
        public event EventHandler<UserSettingsLoadedArgs> UserSettingsLoaded
        {
            add
            {
                EventHandler<UserSettingsLoadedArgs> eventHandler = this.m_UserSettingsLoaded;
                EventHandler<UserSettingsLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<UserSettingsLoadedArgs> value2 = (EventHandler<UserSettingsLoadedArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<UserSettingsLoadedArgs>>(ref this.m_UserSettingsLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<UserSettingsLoadedArgs> eventHandler = this.m_UserSettingsLoaded;
                EventHandler<UserSettingsLoadedArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<UserSettingsLoadedArgs> value2 = (EventHandler<UserSettingsLoadedArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<UserSettingsLoadedArgs>>(ref this.m_UserSettingsLoaded, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Raised whenever a message is received on the connection (message may be directed to remote UI or internal developer command)
        /// </summary>
        private EventHandler<DataHubMessageEventArgs> m_ConnectionMessageReceived;
        /// <summary>
        /// Shares its name and argument type with the DataConnection event that
        /// HookDataConnectionEvents attaches Conn_ConnectionMessageReceived to, but subscribing
        /// here adds handlers only to this wrapper's own field.
        /// </summary>
        public event EventHandler<DataHubMessageEventArgs> ConnectionMessageReceived
        {
            add
            {
                EventHandler<DataHubMessageEventArgs> eventHandler = this.m_ConnectionMessageReceived;
                EventHandler<DataHubMessageEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<DataHubMessageEventArgs> value2 = (EventHandler<DataHubMessageEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<DataHubMessageEventArgs>>(ref this.m_ConnectionMessageReceived, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<DataHubMessageEventArgs> eventHandler = this.m_ConnectionMessageReceived;
                EventHandler<DataHubMessageEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<DataHubMessageEventArgs> value2 = (EventHandler<DataHubMessageEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<DataHubMessageEventArgs>>(ref this.m_ConnectionMessageReceived, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Raised when there is a request for a content list
        /// </summary>
        private EventHandler<System.EventArgs> m_ContentListRequested;
        /// <summary>
        /// Carries a plain System.EventArgs, so handlers learn only that a content list was
        /// requested, with no further data.
        /// </summary>
        public event EventHandler<System.EventArgs> ContentListRequested
        {
            add
            {
                EventHandler<System.EventArgs> eventHandler = this.m_ContentListRequested;
                EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<System.EventArgs> value2 = (EventHandler<System.EventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref this.m_ContentListRequested, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<System.EventArgs> eventHandler = this.m_ContentListRequested;
                EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<System.EventArgs> value2 = (EventHandler<System.EventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange<EventHandler<System.EventArgs>>(ref this.m_ContentListRequested, value2, eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }


        /// <summary>
        /// Constructor for the Xaml object -- FontLs can't deal with alternatives (other than adding optional params here -- which I guess is fine, but not consistent with other instances in InstantUI)
        /// </summary>
        public DataHubConnection()
            : this(true)
        {

        }

        /// <summary>
        /// A xaml instance (the login form placed on a page) may become the primary connection and
        /// logs in once it is loaded; any other instance only serves static calls.
        /// </summary>
        public DataHubConnection(bool isXamlInstance)
        {
            // Stored so that SetPrimaryConnection can refuse to promote instances that were not
            // created as xaml instances.
            m_IsXamlInstance = isXamlInstance;
            // Created for every instance, xaml or not, so code that uses the pending list never
            // finds it null.
            m_PendingContentItemLists = new List<ContentItemType>();
            // Non-xaml instances, such as those made by Current, skip component loading and never
            // subscribe to Loaded, so nothing runs automatically for them.
            if (isXamlInstance)
            {
                // Must run before any XAML-defined parts of the control are used.
                InitializeComponent();
                // The Loaded handler is attached only here, so DataHubConnection_Loaded can run
                // only for xaml instances.
                Loaded += DataHubConnection_Loaded;
            }
        }


        #region Static Properties and Methods

        /// <summary>
        /// Retrieves the current (primary) DataHubConnection.  If there is no primary connection, it will create a new one.
        /// </summary>
        public static DataHubConnection Current
        {
            // When no primary exists, the getter never stores what it creates.
            get
            {
                // The only place this getter decides between the stored primary and a temporary
                // instance.
                if (m_DataHubConnectionInstance == null)
                {
                    // Each call without a primary returns a new non-xaml instance that is not
                    // stored, so two calls give two different objects and neither becomes primary.
                    return (new DataHubConnection(false));
                }
                else
                {
                    return (m_DataHubConnectionInstance);
                }
            }
        }

        /// <summary>
        /// Silverlight does not support the static Host property off of Application.  Application.Current is not available until it's loaded. Avoid exceptions by using this.
        /// </summary>
        public static Uri GetApplicationHostSource()
        {
            // The Uri is built once and cached in the static field; later calls return the cached
            // value without rebuilding it.
            if (m_ApplicationHostSource == null)
            {
                try
                {
                    // DefaultWebPort is placed into the port slot of the format string, so the
                    // port is whatever that value holds when this first runs.
                    m_ApplicationHostSource = new Uri(string.Format("http://localhost:{0}/DotNet/DataHubWebView.asp", DefaultWebPort));
                }
                catch (System.Exception ex)
                {
                    string strMessage =
                        string.Format("Unexpected failure trying to access SilverlightHost. {0}",
                            ex.Message);
                    // Any exception from building the Uri is caught and reported through both
                    // TraceWarning and TraceError, never rethrown to the caller.
                    Diagnostics.Trace.TraceWarning(strMessage, true);
                    Diagnostics.Trace.TraceError(strMessage, false);
                }
            }


            // After a failure this returns null, and because the field stays null, the next call
            // tries to build the Uri again.
            return (m_ApplicationHostSource);
        }


        /// <summary>
        /// Allows us to change the instance of primary connection -- last primary should be recycled when possible.
        /// </summary>
        /// <param name="connection">DataHubConnection instance</param>
        public static void SetPrimaryConnection(DataHubConnection connection)
        {
            // check for null connection 
            if (connection != null)
            {
                // Only instances built with isXamlInstance true can become primary; any other
                // instance falls through to the ArgumentException below.
                if (connection.m_IsXamlInstance) // must be a xaml instance
                {
                    // Setting the current primary again returns early, which avoids unhooking and
                    // rehooking events and avoids raising PrimaryConnectionChanged.
                    if (connection == m_DataHubConnectionInstance)
                    {
                        // this is already the current connection instance
                        Diagnostics.Trace.TraceVerbose("SetPrimaryConnection: This is already the current connection. Ignore.", true);
                        return;
                    }

                    Diagnostics.Trace.TraceVerbose("Attempting to set primary DataHubConnection.", true);

                    // The args are built before the swap, so they capture the old primary
                    // (possibly null) and the new one together.
                    ConnectionChangedEventArgs args = new ConnectionChangedEventArgs(m_DataHubConnectionInstance, connection);

                    // On the first call there is no previous primary, so the unhook step is
                    // skipped.
                    if (m_DataHubConnectionInstance != null) // was already initialized
                    {
                        // unhook events on the old connection object -- prevent any connection events from firing
                        m_DataHubConnectionInstance.HookDataConnectionEvents(m_DataHubConnectionInstance.m_Conn, true);
                    }


                    // From here on, Current and IsPrimaryConnection report the new instance.
                    m_DataHubConnectionInstance = connection; // change the current instance

                    // hook events on the new connection object
                    m_DataHubConnectionInstance.HookDataConnectionEvents(m_DataHubConnectionInstance.m_Conn, false);


                    // fire event 
                    if (PrimaryConnectionChanged != null)
                    {
                        // Raised with a null sender, since the event is not tied to one instance;
                        // handlers should read the old and new connections from args.
                        PrimaryConnectionChanged(null, args);
                    }
                }
                else
                {
                    // An existing but non-xaml connection is rejected here, and the current
                    // primary stays unchanged.
                    throw new System.ArgumentException("Unable to set primary DataHubConnection. Connection is not a xaml instance.");

                }
            }
            else
            {
                // A null connection takes this path and throws the same ArgumentException message
                // as a non-xaml one.
                throw new System.ArgumentException("Unable to set primary DataHubConnection. Connection is not a xaml instance.");
            }
        }

        public bool IsPrimaryConnection
        {
            get
            {
                // A reference comparison against the static primary, so it turns false as soon as
                // SetPrimaryConnection promotes another instance.
                return (this == m_DataHubConnectionInstance);

            }
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Hook up wrapper connection transition events.  Allows UserControl wrapper to expose DataConnection events, and fire only those events that belong to it.
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="unhookOnly">Should not hook new events</param>
        private void HookDataConnectionEvents(DataConnection conn, bool unhookOnly)
        {
            // A null conn makes the whole method a no-op, so an instance without a DataConnection
            // is neither hooked nor unhooked.
            if (conn != null)
            {
                // unhook existing
                conn.ConnectionSucceeded -= new EventHandler<DataHubConnectionEventArgs>(Conn_ConnectionSucceeded);
                // Removing first means repeated hook calls never attach the same handler twice;
                // with ordinary event accessors, removing a handler that is not attached leaves
                // the list as it was.
                conn.ConnectionFailed -= new EventHandler<DataHubConnectionEventArgs>(Conn_ConnectionFailed);
                conn.ConnectionDataError -= new EventHandler<DataHubDataErrorEventArgs>(Conn_ConnectionDataError);
                conn.ConnectionNoLicense -= new EventHandler<DataHubConnectionEventArgs>(Conn_ConnectionNoLicense);
                conn.ConnectionMessageReceived -= new EventHandler<DataHubMessageEventArgs>(Conn_ConnectionMessageReceived);
                conn.ConnectionAlive -= new EventHandler<DataHubConnectionEventArgs>(Conn_ConnectionAlive);

                // SetPrimaryConnection passes true for the outgoing primary, leaving its
                // DataConnection with none of these six forwarding handlers attached.
                if (!unhookOnly)
                {
                    // Re-adds the same six handlers that were just removed, so after a hook call
                    // each one is attached exactly once.
                    conn.ConnectionSucceeded += new EventHandler<DataHubConnectionEventArgs>(Conn_ConnectionSucceeded);
                    conn.ConnectionFailed += new EventHandler<DataHubConnectionEventArgs>(Conn_ConnectionFailed);
                    conn.ConnectionDataError += new EventHandler<DataHubDataErrorEventArgs>(Conn_ConnectionDataError);
                    conn.ConnectionNoLicense += new EventHandler<DataHubConnectionEventArgs>(Conn_ConnectionNoLicense);
                    conn.ConnectionMessageReceived += new EventHandler<DataHubMessageEventArgs>(Conn_ConnectionMessageReceived);
                    conn.ConnectionAlive += new EventHandler<DataHubConnectionEventArgs>(Conn_ConnectionAlive);
                }
            }
        }


        #endregion
    }
}
