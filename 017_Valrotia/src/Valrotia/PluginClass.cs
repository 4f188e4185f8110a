/*
 * Forms the base of a hub plugin: an object visible across remoting that sends every call to the
 * host's callback object over to one main thread. The constructor records the thread it runs on
 * and builds a hidden form. That form's handle lets Control.BeginInvoke post work to that thread.
 * RunInMainlineAsync and RunInMainlineSync either run a delegate at once on that thread or post it
 * and wait up to two minutes, and the wrappers for logging, status points, databases,
 * authentication, licences, settings and translation collect their answers in local variables
 * captured by these delegates. CommandSuccess and CommandFailure build command replies from
 * quoted, translated arguments, while the virtual On... methods are the hooks a derived plugin
 * overrides. Static members remember the main plugin, so the placeholder and XAML helpers act only
 * once a plugin has been constructed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Data;
using System.Runtime.Hosting;
using System.Runtime.Remoting.Lifetime;
using System.Linq;
using System.Net;
using Microsoft.Win32;
using Valrotia.Plugins.Configuration;

namespace Valrotia
{
    public partial class PluginClass : MarshalByRefObject, ISponsor
    {
        /// <summary>
        /// The service name the hub runs under, a fixed text.
        /// </summary>
        public string m_ServiceName
        {
            get
            {
                return "DataHub";
            }
        }

        /// <summary>
        /// The installation folder, with a trailing separator: the parent of the folder holding
        /// the plugin's assembly, as for ThreadClass.m_InstallDir.
        /// </summary>
        public string m_InstallDir
        {
            get
            {
                // GetType() is the runtime type, so this starts from the derived plugin's
                // assembly: an assembly at <root>\plugins\p.dll gives the folder <root>\plugins,
                // its parent <root>, then a separator, so file names can be appended directly as
                // ReadConfigFile and OpenSQLiteDatabase do. It is worked out again on every read.
                return Directory.GetParent(Path.GetDirectoryName(this.GetType().Assembly.Location)).FullName + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Must run on the thread that will pump messages for the hub's calls. m_MainThreadId and
        /// m_MainThread are static, so the last plugin constructed decides the main thread for all
        /// of them.
        /// </summary>
        public PluginClass()
        {
            this.m_ParentWindow = new WindowWrapper();
            this.m_FirstActivation = false;
            this.m_Callback = null;
            this.m_HaveConfig = false;
            this.m_LicenseAbbrev = "";
            this.m_IconFile = "";
            this.m_IconLabel = "";
            this.m_ConfigLabel = "";
            this.m_Manufacturer = "";
            this.m_Publisher = "";
            this.m_Copyright = "";
            this.m_ConfigFile = "";
            this.m_ConfigDir = "";
            this.m_ProductName = "";
            this.m_PluginName = "";
            this.m_IconFile = "";
            this.m_IconPath = "";
            this.m_TranslationDomain = "";
            this.m_IsConfigRun = false;
            // Plugins start marked as services; m_IsConfigRun changes only in
            // OnInternalInitConfig.
            this.m_IsService = true;
            this.m_InvokeDone = false;
            // Stays zero until a cross-thread RunInMainlineSync sets it.
            this.m_InvokeTimeout = default(TimeSpan);
            // The form is made here, on the thread that becomes the main thread, so that its
            // handle and BeginInvoke target that thread and not a worker.
            this.m_InvokeForm = new InvisibleForm();
            // Reading Handle creates the window handle now. Control.BeginInvoke throws on a
            // control without a handle, so without this the first call posted from a worker thread
            // would fail.
            IntPtr invokeHandle = this.m_InvokeForm.Handle;
            // Compared with the calling thread's id in RunInMainlineAsync and RunInMainlineSync to
            // choose between running a delegate at once and posting it to the form.
            PluginClass.m_MainThreadId = Thread.CurrentThread.ManagedThreadId;
            PluginClass.m_MainThread = this;
        }

        /// <summary>
        /// The version of the hub's .NET plugins, as built.
        /// </summary>
        public string Version
        {
            get
            {
                // Comes from the assembly of the runtime type, so a derived plugin reports its own
                // assembly's version; Version.ToString gives all four parts, for example 1.2.3.4.
                return this.GetType().Assembly.GetName().Version.ToString();
            }
        }

        public string HKCURegistryKey
        {
            get
            {
                // The current-user and the machine key use the same subkey path, each under its
                // own hive.
                return "Software\\Valrotia\\DataHub";
            }
        }

        public string HKLMRegistryKey
        {
            get
            {
                return "Software\\Valrotia\\DataHub";
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void TranslateFormText(Control parent)
        {
            // Walks the control and all its descendants with this plugin's Translate, which makes
            // one main-thread lookup per text.
            TranslateFormText(parent, this.Translate);
        }

        /// <summary>
        /// The same walk with the given translation.
        /// </summary>
        public static void TranslateFormText(Control parent, Func<string, string> translate)
        {
            // Each level of the walk has its own try. An exception while looking up or setting one
            // control's text is swallowed in that control's call, so its siblings are still
            // translated.
            try
            {
                // A null control ends only this branch of the walk.
                if (parent == null) {
                    return;
                }
                string translated = translate(parent.Text);
                // The text is set only when the translation differs, so the setter of an
                // untranslated control never runs.
                if (parent.Text != translated) {
                    parent.Text = translated;
                }
                // Depth first: a control's own text is done before its children.
                foreach (Control child in parent.Controls) {
                    TranslateFormText(child, translate);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Translates the texts of a WPF tree through the main plugin: each string Text, Content,
        /// Header and ToolTip, depth first along the logical tree.
        /// </summary>
        public static void TranslateXamlTextByTree(System.Windows.DependencyObject root)
        {
            // Before any plugin has been constructed m_MainThread is null and the tree stays as it
            // is. Otherwise each lookup uses the main plugin's one-argument _ overload.
            if (PluginClass.m_MainThread != null) {
                TranslateXamlTree(root, PluginClass.m_MainThread._);
            }
        }

        /// <summary>
        /// Translates the texts of a WPF tree in the plugin's own translation domain.
        /// </summary>
        public void TranslateXamlText(System.Windows.DependencyObject root)
        {
            // The method group _ binds to the one-argument overload, so lookups follow
            // m_TranslationDomains or m_TranslationDomain.
            TranslateXamlTree(root, _);
        }

        /// <summary>
        /// Translates the texts of a WPF tree through the given translation domain.
        /// </summary>
        public void TranslateXamlTextByTree(System.Windows.DependencyObject root, string domain)
        {
            // Each text goes through _(domain, english), which looks up only the given domain and
            // skips m_TranslationDomains.
            TranslateXamlTree(root, english => _(domain, english));
        }

        public static void TranslateXamlTree(System.Windows.DependencyObject root, Func<string, string> translate)
        {
            // The logical tree can hold plain strings and other objects that are not dependency
            // objects. The as cast in the recursive call turns them into null, and they end here.
            if (root == null) {
                return;
            }
            // All four properties are tried on every node, whatever its type.
            foreach (System.Windows.DependencyProperty property in new[] { System.Windows.Controls.TextBlock.TextProperty, System.Windows.Controls.ContentControl.ContentProperty, System.Windows.Controls.HeaderedContentControl.HeaderProperty, System.Windows.FrameworkElement.ToolTipProperty }) {
                // ReadLocalValue returns only a locally set value, and
                // DependencyProperty.UnsetValue otherwise. The as cast makes that, non-string
                // content such as a nested element, and styled or bound values into null, so they
                // are left unchanged.
                string text = root.ReadLocalValue(property) as string;
                if (!String.IsNullOrEmpty(text)) {
                    // The translation replaces the local value, and the node is done before its
                    // children.
                    root.SetValue(property, translate(text));
                }
            }
            foreach (object child in System.Windows.LogicalTreeHelper.GetChildren(root)) {
                TranslateXamlTree(child as System.Windows.DependencyObject, translate);
            }
        }

        /// <summary>
        /// Expands {config} and {install} in a stored path to the main plugin's folders.
        /// </summary>
        public static string RewritePlaceholders(string value)
        {
            // Null or empty values, and calls made before any plugin exists, come back unchanged.
            if (String.IsNullOrEmpty(value) || PluginClass.m_MainThread == null) {
                return value;
            }
            // Every occurrence of each token is replaced. With m_ConfigDir "<cfg>\", the stored
            // "{config}data.db" becomes "<cfg>\data.db". Because m_InstallDir ends with a
            // separator, "{install}x" needs no separator of its own.
            return value.Replace("{config}", PluginClass.m_MainThread.m_ConfigDir).Replace("{install}", PluginClass.m_MainThread.m_InstallDir);
        }

        /// <summary>
        /// Puts {config} and {install} back for the main plugin's folders, the configuration
        /// folder first, so stored paths move with an installation.
        /// </summary>
        public static string InsertPlaceholders(string value)
        {
            if (String.IsNullOrEmpty(value) || PluginClass.m_MainThread == null) {
                return value;
            }
            // Both folders are read once from the main plugin, not from the calling instance.
            string configDir = PluginClass.m_MainThread.m_ConfigDir;
            string installDir = PluginClass.m_MainThread.m_InstallDir;
            // Empty folders are skipped, because String.Replace throws ArgumentException for an
            // empty search string.
            if (!String.IsNullOrEmpty(configDir)) {
                // The order matters when the configuration folder lies inside the installation
                // folder. With install "<i>\" and config "<i>\cfg\", the path "<i>\cfg\a.xml"
                // becomes "{config}a.xml". Replacing the install folder first would give
                // "{install}cfg\a.xml". Matching is ordinal and case-sensitive, so a differently
                // cased path keeps its folder.
                value = value.Replace(configDir, "{config}");
            }
            if (!String.IsNullOrEmpty(installDir)) {
                value = value.Replace(installDir, "{install}");
            }
            return value;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override object InitializeLifetimeService()
        {
            // Returning null gives this object an unlimited remoting lease, so its proxy does not
            // expire while idle.
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetCallback(DHMainCallbackBase callback)
        {
            // Every call to the hub below goes through m_Callback on the main thread. Until this
            // has run, Translate and _ return the English text unchanged.
            this.m_Callback = callback;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void OnLoadComplete(string commandline)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void OnActivatePlugin()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void OnDeactivatePlugin()
        {
            // An override that does not call the base leaves IsPluginTerminated false.
            IsPluginTerminated = true;
        }

        /// <summary>
        /// True once the plugin has been deactivated.
        /// </summary>
        public bool IsPluginTerminated { get; private set; }

        /// <summary>
        /// Called once every plugin of the hub has been loaded and activated.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void OnAllPluginsLoaded()
        {
        }

        /// <summary>
        /// Called when the hub asks the plugin to read its configuration file again.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void OnReloadConfig()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public IntPtr OnInternalInitConfig(IntPtr parentHWND)
        {
            try
            {
                this.m_IsConfigRun = true;
                this.m_HaveConfig = false;
                // A zero parent leaves m_ParentWindow unassigned. Control.FromHandle gives null
                // for a handle of no managed control, and the wrapper still receives the raw
                // handle.
                if (parentHWND != IntPtr.Zero) {
                    Control parentControl = Control.FromHandle(parentHWND);
                    this.m_ParentWindow.AssignHandle(parentHWND, parentControl);
                }
                Control form = this.OnInitConfig();
                if (form == null) {
                    this.m_HaveConfig = false;
                    return IntPtr.Zero;
                }

                // The control is kept hidden when its handle is created here.
                form.Visible = false;
                // Only a top-level Form gets the plugin icon; other controls have no Icon
                // property.
                if (form is Form) {
                    this.SetWindowIcon((Form)form);
                }
                // Reading Handle creates the window if it does not exist yet.
                IntPtr handle = form.Handle;
                this.m_HaveConfig = true;
                return handle;
            }
            catch (Exception ex)
            {
                // Any failure, including one in the derived OnInitConfig, is shown with the stack
                // trace as text and the message as caption. The method then returns IntPtr.Zero
                // with m_HaveConfig still false.
                MessageBox.Show(ex.StackTrace, ex.Message);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Work for the main thread that returns nothing.
        /// </summary>
        public delegate void lambdaExpression();

        public bool RunInMainlineAsync(lambdaExpression d)
        {
            // Adapts a void delegate to one that returns null, so callers of this overload get
            // only the success flag.
            return this.RunInMainlineAsync(() => { d(); return null; });
        }

        /// <summary>
        /// Runs d on the thread recorded in m_MainThreadId and, despite the name, blocks the caller
        /// until d finishes or 120000 ms (two minutes) pass. It returns false only when an
        /// exception is caught. After a timeout it queues a log line to the main thread without
        /// waiting for it and still returns true, so callers then hand back whatever defaults
        /// their captured variables held.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool RunInMainlineAsync(Valrotia.lambdaExpression d)
        {
            try
            {
                object syncObject = new object();
                lock (syncObject)
                {
                    // On the main thread itself the delegate runs at once. Posting it and then
                    // blocking would hang, because the thread that must run it would be the one
                    // waiting.
                    if (PluginClass.m_MainThreadId == Thread.CurrentThread.ManagedThreadId) {
                        d();
                        return true;
                    }

                    // BeginInvoke sends work to the thread that owns this form's handle.
                    EventHandler invoker = new EventHandler(this.InvokeCallback);
                    // The delegate travels as InvokeCallback's first argument. The null EventArgs
                    // tells InvokeCallback there is no result slot to fill.
                    IAsyncResult asyncResult = this.m_InvokeForm.BeginInvoke(invoker, new object[] {
                        d,
                        null
                    });
                    // Nothing comes back from an asynchronous call, so the caller waits on the
                    // posted call's own completion handle and not on a monitor.
                    WaitHandle waitHandle = asyncResult.AsyncWaitHandle;
                    if (waitHandle != null) {
                        const int timeoutMs = 120000;
                        // Waits up to 120000 ms, with exitContext false. On a timeout the call
                        // stays queued, so it may still run later and write into the caller's
                        // captured variables after the caller has returned.
                        bool signaled = waitHandle.WaitOne(timeoutMs, false);
                        if (!signaled) {
                            // Queued, not waited for: DataHubLog would wait on the blocked main thread again.
                            this.m_InvokeForm.BeginInvoke(invoker, new object[] { (Valrotia.lambdaExpression)(() => this.m_Callback.DataHubLog(PluginClass.Constants.PluginLogFacility, PluginClass.Constants.LogSeverityError, PluginClass.Constants.TimeoutMessagePrefix + 120000 + PluginClass.Constants.TimeoutMessageSuffix)), null });
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions from posting, from waiting, or from d when it ran directly on the
                // main thread all give false.
                return false;
            }
            return true;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public object RunInMainlineSync(Valrotia.lambdaExpression d)
        {
            object result = null;
            try
            {
                // Each call makes its own InvokeResult. It is both the monitor to wait on and the
                // slot for the answer, so concurrent callers cannot wake each other or swap
                // results.
                InvokeResult syncObject = new InvokeResult();
                object lockObject = syncObject;
                bool lockTaken = false;
                try
                {
                    // The lock is taken before posting. InvokeCallback must lock the same object
                    // to pulse, so it cannot pulse until Monitor.Wait has released the lock, and
                    // the wake-up cannot be lost.
                    Monitor.Enter(lockObject, ref lockTaken);
                    if (PluginClass.m_MainThreadId == Thread.CurrentThread.ManagedThreadId) {
                        // On the main thread the delegate runs directly, for the same reason as in
                        // RunInMainlineAsync.
                        result = d();
                        return result;
                    }

                    int timeoutMs = 120000;
                    // 120000 ms times 10000 ticks per millisecond is 1,200,000,000 ticks, a
                    // TimeSpan of two minutes.
                    this.m_InvokeTimeout = new TimeSpan(timeoutMs * 10000L);
                    EventHandler invoker = new EventHandler(this.InvokeCallback);
                    IAsyncResult asyncResult = this.m_InvokeForm.BeginInvoke(invoker, new object[] {
                        d,
                        syncObject
                    });
                    // Wait releases the lock while it waits and takes it back before returning.
                    // True means InvokeCallback pulsed, false means 120000 ms passed. A delegate
                    // that throws inside InvokeCallback never reaches the pulse, so its caller
                    // waits the full two minutes.
                    if (Monitor.Wait(syncObject, timeoutMs)) {
                        // By the time of the pulse, InvokeCallback has already stored the
                        // delegate's value in syncObject.Result.
                        this.m_InvokeForm.EndInvoke(asyncResult);
                        // The invoker returns nothing; the delegate's result comes back on the
                        // sync object.
                        return syncObject.Result;
                    }

                    // Queued, not waited for: DataHubLog would wait on the blocked main thread again.
                    this.m_InvokeForm.BeginInvoke(invoker, new object[] { (Valrotia.lambdaExpression)(() => this.m_Callback.DataHubLog(PluginClass.Constants.PluginLogFacility, PluginClass.Constants.LogSeverityError, PluginClass.Constants.TimeoutMessagePrefix + timeoutMs + PluginClass.Constants.TimeoutMessageSuffix)), null });
                }
                finally
                {
                    // lockTaken stays false if Monitor.Enter itself fails, so Exit is never called
                    // for a lock that was not held.
                    if (lockTaken) {
                        Monitor.Exit(lockObject);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Timeouts and exceptions both end here with null, which callers cannot tell apart
            // from a delegate that returned null.
            return null;
        }

        public object RunInMainlineSync(Action d)
        {
            // The wrapped delegate returns null, so this overload always answers null and serves
            // only to wait.
            return this.RunInMainlineSync(() => { d(); return null; });
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void InvokeCallback(object d, EventArgs e)
        {
            // DynamicInvoke runs the delegate on the main thread with no arguments. An exception
            // it raises comes wrapped in TargetInvocationException.
            object result = ((Valrotia.lambdaExpression)(d)).DynamicInvoke(null);
            // Asynchronous callers pass null: they wait on the completion handle, so there is no
            // monitor to pulse.
            if (e == null) {
                return;
            }
            ((InvokeResult)e).Result = result;

            // PulseAll throws SynchronizationLockException unless the lock on e is held. Taking it
            // also waits until the posting thread is inside Monitor.Wait.
            lock (e)
            {
                // Set under the lock after a result is stored; nothing here clears it.
                this.m_InvokeDone = true;
                Monitor.PulseAll(e);
            }
        }

        /// <summary>
        /// The sync object of a waiting RunInMainlineSync call, carrying back the delegate's
        /// result.
        /// </summary>
        class InvokeResult : EventArgs
        {
            /// <summary>
            /// Written on the main thread before the pulse and read by the waiting caller after
            /// Wait returns.
            /// </summary>
            public object Result;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual Control OnInitConfig()
        {
            // With this base a plugin has no configuration page, and OnInternalInitConfig returns
            // IntPtr.Zero.
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void OnApplyConfig()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void OnDestroyConfig()
        {
        }

        /// <summary>
        /// The host makes the thread: it creates the named ThreadClass, hands it its callbacks and
        /// arg, and starts its Run on a thread of its own. A failure answers null.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ThreadClass InstantiateThread(string classname, object arg)
        {
            try
            {
                // A timeout or failure in RunInMainlineSync arrives here as null. The cast throws
                // only for a non-null object of another type, and the catch below turns that into
                // null.
                ThreadClass thread = (ThreadClass)this.RunInMainlineSync(() => this.m_Callback.InstantiateThread(classname, arg));
                if (thread != null) {
                    // Only a thread the host actually made is linked back to this plugin.
                    thread.PluginClassInstance = this;
                }
                return thread;
            }
            catch (Exception)
            {
            }
            return null;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public ThreadClass InstantiateThread(Type type, object arg)
        {
            // Only the type's full name reaches the host, which resolves the class itself.
            return this.InstantiateThread(type.FullName, arg);
        }

        public T InstantiateThread<T>(object arg) where T : ThreadClass
        {
            // A null from the string overload casts to null for any T.
            return (T)this.InstantiateThread(typeof(T), arg);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void TerminateThread(ThreadClass thread)
        {
            // A null thread is ignored.
            if (thread == null) {
                return;
            }

            thread.abortThread();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool DataHubLog(int facility, int severity, string message)
        {
            try
            {
                // The result stays false when the main-thread call times out, because
                // RunInMainlineAsync still returns true then. Its false means an exception.
                bool result = false;
                if (!this.RunInMainlineAsync(() => {
                    result = this.m_Callback.DataHubLog(facility, severity, message);
                    return null;
                })) {
                    return false;
                }
                return result;
            }
            catch
            {
                return false;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool DataHubLog(LogFacility facility, LogLevel severity, string message)
        {
            // The enum values are passed on as their integer values.
            return this.DataHubLog((int)(facility), (int)(severity), message);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool DataHubLog(string message)
        {
            // A plain message is logged at info severity under the plugin facility.
            return this.DataHubLog(PluginClass.Constants.PluginLogFacility, PluginClass.Constants.LogSeverityInfo, message);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool ReadStatusInt(string basename, string pointname, out long value, out PointQuality quality)
        {
            // The out values are set first, so every return path leaves them assigned.
            value = 0L;
            quality = PointQuality.Bad;
            try
            {
                bool result = false;
                // Out parameters cannot be used inside a lambda, so the lambda writes these locals
                // and they are copied out afterwards. A timeout therefore leaves 0,
                // PointQuality.Bad and false.
                long readValue = 0L;
                PointQuality readQuality = PointQuality.Bad;
                if (!this.RunInMainlineAsync(() => {
                    result = this.m_Callback.ReadStatusInt(basename, pointname, out readValue, out readQuality);
                    return null;
                })) {
                    return false;
                }
                value = readValue;
                quality = readQuality;
                return result;
            }
            catch
            {
                return false;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool ReadStatusReal(string basename, string pointname, out double value, out PointQuality quality)
        {
            // Same pattern as ReadStatusInt: a timeout leaves 0.0, PointQuality.Bad and false.
            value = 0.0;
            quality = PointQuality.Bad;
            try
            {
                bool result = false;
                double readValue = 0.0;
                PointQuality readQuality = PointQuality.Bad;
                if (!this.RunInMainlineAsync(() => {
                    result = this.m_Callback.ReadStatusReal(basename, pointname, out readValue, out readQuality);
                    return null;
                })) {
                    return false;
                }
                value = readValue;
                quality = readQuality;
                return result;
            }
            catch
            {
                return false;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool ReadStatusString(string basename, string pointname, out string value, out PointQuality quality)
        {
            // A string read that is not answered yields an empty string, not null, with
            // PointQuality.Bad.
            value = "";
            quality = PointQuality.Bad;
            try
            {
                bool result = false;
                string readValue = "";
                PointQuality readQuality = PointQuality.Bad;
                if (!this.RunInMainlineAsync(() => {
                    result = this.m_Callback.ReadStatusString(basename, pointname, out readValue, out readQuality);
                    return null;
                })) {
                    return false;
                }
                value = readValue;
                quality = readQuality;
                return result;
            }
            catch
            {
                return false;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool WriteStatus(string basename, string pointname, object value, PointQuality quality)
        {
            try
            {
                bool result = false;
                if (!this.RunInMainlineAsync(() => {
                    // The value is passed as an object, so the host sees its runtime type: long,
                    // double or string from the typed overloads below.
                    result = this.m_Callback.WriteStatus(basename, pointname, value, quality);
                    return null;
                })) {
                    return false;
                }
                return result;
            }
            catch
            {
                return false;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool WriteStatusInt(string basename, string pointname, long value, PointQuality quality)
        {
            // The long is boxed and forwarded.
            return this.WriteStatus(basename, pointname, value, quality);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool WriteStatusReal(string basename, string pointname, double value, PointQuality quality)
        {
            // The double is boxed and forwarded.
            return this.WriteStatus(basename, pointname, value, quality);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool WriteStatusString(string basename, string pointname, string value, PointQuality quality)
        {
            // The string is forwarded as an object.
            return this.WriteStatus(basename, pointname, value, quality);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual SQLiteDatabaseBase OpenSettingsDatabase()
        {
            try
            {
                SQLiteDatabaseBase result = null;
                if (!this.RunInMainlineAsync(() => {
                    // A timeout leaves result null, and callers must handle a null database.
                    result = this.m_Callback.OpenSettingsDatabase();
                    return null;
                })) {
                    return null;
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual SQLiteDatabaseBase OpenSQLiteDatabase(string filename)
        {
            try
            {
                SQLiteDatabaseBase result = null;
                if (!this.RunInMainlineAsync(() => {
                    // A name that contains PathMarker, such as a drive-qualified path, or that
                    // already contains m_InstallDir, is used as given. Anything else is prefixed,
                    // so "data.db" becomes m_InstallDir + "data.db". The captured filename is
                    // reassigned inside the lambda, on the main thread.
                    if ((filename.IndexOf(PluginClass.Constants.PathMarker) == -1) 
                        && (filename.IndexOf(this.m_InstallDir) == -1)) {
                        filename = this.m_InstallDir + filename;
                    }
                    result = this.m_Callback.OpenSQLiteDatabase(filename);
                    return null;
                })) {
                    return null;
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual bool Authenticate(string username, string password_hash)
        {
            try
            {
                bool result = false;
                if (!this.RunInMainlineAsync(() => {
                    // password_hash is passed to the host unchanged, and a call that is not
                    // answered counts as a failed login.
                    result = this.m_Callback.Authenticate(username, password_hash);
                    return null;
                })) {
                    return false;
                }
                return result;
            }
            catch
            {
                return false;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual SQLitePermissionSet GetEffectivePermissions(string username)
        {
            try
            {
                SQLitePermissionSet result = null;
                if (!this.RunInMainlineAsync(() => {
                    // The host's answer is wrapped in a new SQLitePermissionSet on the main
                    // thread; null when it is not answered.
                    result = new SQLitePermissionSet(this.m_Callback.GetEffectivePermissions(username));
                    return null;
                })) {
                    return null;
                }
                return result;
            }
            catch
            {
                return null;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual void AddDataHubCommand(string name, int minargs, int maxargs, string description, uint auth_flags)
        {
            try
            {
                // Registers the command with the hub. A failure or timeout is not reported to the
                // caller.
                if (!this.RunInMainlineAsync(() => {
                    this.m_Callback.AddDataHubCommand(name, minargs, maxargs, description, auth_flags);
                    return null;
                })) {
                    return;
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        /// <summary>
        /// The same, with the flags as a flag enum (CommandAuthFlags).
        /// </summary>
        public void AddDataHubCommand(string name, int minargs, int maxargs, string description, Enum auth_flags)
        {
            // Convert.ToUInt32 takes the enum's numeric value, so combined flags arrive as one
            // number.
            this.AddDataHubCommand(name, minargs, maxargs, description, Convert.ToUInt32(auth_flags));
        }

        /// <summary>
        /// Sends a command to the hub, "(name args...)", and returns its reply; null when it cannot
        /// be sent.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string DataHubCommand(string command)
        {
            // The as cast turns a timeout, a failure or a non-string reply into null.
            return this.RunInMainlineSync(() => this.m_Callback.DataHubCommand(command)) as string;
        }

        /// <summary>
        /// Asks the hub's ASP host to serve url (a path, or "*.ext" for a file type) with a new
        /// thread of the given ThreadClass type for each request: the declareasp command, with
        /// the assembly file and class name of the handler.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string DeclareASP(string url, Type handler, bool active, bool isInternal)
        {
            // With active true and isInternal false this gives "(declareasp U A C t nil)", where
            // U, A and C are the escaped url, assembly file path and class name. The handler is
            // found by its assembly's file location.
            return this.DataHubCommand(String.Format("(declareasp {0} {1} {2} {3} {4})", LispString.EscapedString(url, true),
                LispString.EscapedString(handler.Assembly.Location, true), LispString.EscapedString(handler.FullName, true), active ? "t" : "nil", isInternal ? "t" : "nil"));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string ProcessDataHubCommand(string[] argv)
        {
            // The base answer to any command: code 17, the arguments echoed back, and no reason.
            return this.CommandFailure(argv, 17, "");
        }

        /// <summary>
        /// A command with the connection it came from (its plugin handle and session); plugins
        /// that answer over that connection override this. The base passes argv on.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public virtual string ProcessDataHubCommand(DataHubCommandSender sender, string[] argv)
        {
            // Plugins that do not override this overload still reach the argv-only one.
            return this.ProcessDataHubCommand(argv);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string CommandSuccess(string[] argv)
        {
            // Each argument is translated, one main-thread lookup each, and enclosed in
            // ArgumentDelimiter.
            StringBuilder args = new StringBuilder();
            foreach (string arg in argv) {
                args.Append(PluginClass.Constants.ArgumentDelimiter);
                args.Append(this.Translate(arg));
                args.Append(PluginClass.Constants.ArgumentDelimiter);
            }
            // The code appears twice, first as the code and then in the text position. For argv
            // {"ping"} this gives 0"0""ping", then ResponseTerminator.
            return Convert.ToString(PluginClass.Constants.SuccessCode) + PluginClass.Constants.ArgumentDelimiter + PluginClass.Constants.SuccessCode + PluginClass.Constants.ArgumentDelimiter + args + PluginClass.Constants.ResponseTerminator;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string CommandFailure(string[] argv, int errCode, string reason)
        {
            string reasonText = "";
            StringBuilder args = new StringBuilder();
            foreach (string arg in argv) {
                args.Append(PluginClass.Constants.ArgumentDelimiter);
                args.Append(this.Translate(arg));
                args.Append(PluginClass.Constants.ArgumentDelimiter);
            }
            string codeText = Convert.ToString(errCode);
            string errorText;
            // Codes 0 to 17 map to their texts. Any other code, negative or above 17, gets
            // UnknownErrorText, while its number is still sent.
            switch (errCode)
            {
                case PluginClass.Constants.SuccessCode:
                    errorText = PluginClass.Constants.SuccessText;
                    break;
                case PluginClass.Constants.ErrorCode1:
                    errorText = PluginClass.Constants.ErrorText1;
                    break;
                case PluginClass.Constants.ErrorCode2:
                    errorText = PluginClass.Constants.ErrorText2;
                    break;
                case PluginClass.Constants.ErrorCode3:
                    errorText = PluginClass.Constants.ErrorText3;
                    break;
                case PluginClass.Constants.ErrorCode4:
                    errorText = PluginClass.Constants.ErrorText4;
                    break;
                case PluginClass.Constants.ErrorCode5:
                    errorText = PluginClass.Constants.ErrorText5;
                    break;
                case PluginClass.Constants.ErrorCode6:
                    errorText = PluginClass.Constants.ErrorText6;
                    break;
                case PluginClass.Constants.ErrorCode7:
                    errorText = PluginClass.Constants.ErrorText7;
                    break;
                case PluginClass.Constants.ErrorCode8:
                    errorText = PluginClass.Constants.ErrorText8;
                    break;
                case PluginClass.Constants.ErrorCode9:
                    errorText = PluginClass.Constants.ErrorText9;
                    break;
                case PluginClass.Constants.ErrorCode10:
                    errorText = PluginClass.Constants.ErrorText10;
                    break;
                case PluginClass.Constants.ErrorCode11:
                    errorText = PluginClass.Constants.ErrorText11;
                    break;
                case PluginClass.Constants.ErrorCode12:
                    errorText = PluginClass.Constants.ErrorText12;
                    break;
                case PluginClass.Constants.ErrorCode13:
                    errorText = PluginClass.Constants.ErrorText13;
                    break;
                case PluginClass.Constants.ErrorCode14:
                    errorText = PluginClass.Constants.ErrorText14;
                    break;
                case PluginClass.Constants.ErrorCode15:
                    errorText = PluginClass.Constants.ErrorText15;
                    break;
                case PluginClass.Constants.ErrorCode16:
                    errorText = PluginClass.Constants.ErrorText16;
                    break;
                case PluginClass.Constants.ErrorCode17:
                    errorText = PluginClass.Constants.ErrorText17;
                    break;
                default:
                    errorText = PluginClass.Constants.UnknownErrorText;
                    break;
            }
            // With errCode 17, argv {"foo"} and reason "bad" the reply is 17"Command not handled
            // by this plugin""foo": bad, then ResponseTerminator.
            if (!String.IsNullOrEmpty(reason)) {
                reasonText = PluginClass.Constants.ReasonPrefix + reason;
            }

            return codeText + PluginClass.Constants.ArgumentDelimiter + errorText + PluginClass.Constants.ArgumentDelimiter + args + reasonText + PluginClass.Constants.ResponseTerminator;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public TimeSpan Renewal(ILease lease)
        {
            // Every time the remoting lease asks this sponsor, it is renewed for 144 hours, six
            // days.
            return TimeSpan.FromHours(144.0);
        }

        /// <summary>
        /// "1", "true", "yes" and "on" (in any case) are true; anything else is false.
        /// </summary>
        public static bool ToBool(string value)
        {
            // Null becomes "" and gives false; " ON " becomes "on" and gives true.
            value = (value ?? "").Trim().ToLowerInvariant();
            return value == "1" || value == "true" || value == "yes" || value == "on";
        }

        /// <summary>
        /// The system's text for an error number.
        /// </summary>
        public string GetErrorString(int errorNumber)
        {
            // Win32Exception built from a code looks up the system message for that code.
            return new System.ComponentModel.Win32Exception(errorNumber).Message;
        }

        /// <summary>
        /// Lets incoming TCP connections to the port through the Windows firewall for this
        /// program (path); false when the firewall could not be changed.
        /// </summary>
        public bool OpenFirewallPort(int port, string reason, out string path)
        {
            return ChangeFirewallPort("add", "action=allow ", port, reason, out path);
        }

        public bool CloseFirewallPort(int port, string reason, out string path)
        {
            return ChangeFirewallPort("delete", "", port, reason, out path);
        }

        /// <summary>
        /// path is set before the try, so callers have the program path even on failure. For port
        /// 8080 and plugin "P" the rule is named "P 8080". Delete leaves out the action and names
        /// the rule the same way.
        /// </summary>
        bool ChangeFirewallPort(string verb, string action, int port, string reason, out string path)
        {
            path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            try
            {
                var netsh = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("netsh",
                    $"advfirewall firewall {verb} rule name=\"{m_PluginName} {port}\" dir=in {action}protocol=TCP localport={port} program=\"{path}\"") { UseShellExecute = false, CreateNoWindow = true });
                // Blocks until netsh has finished. Success means exit code 0; a nonzero exit
                // returns false without a log line.
                netsh.WaitForExit();
                return netsh.ExitCode == 0;
            }
            catch (Exception ex)
            {
                // Only a failure to start or wait for netsh is logged, at warning level.
                DataHubLog(LogFacility.Plugin, LogLevel.Warning, $"{reason}: firewall port {port} not changed: {ex.Message}");
                return false;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string Translate(string english)
        {
            string translated = null;
            // With no callback the English text comes back without a main-thread call.
            if (this.m_Callback != null) {
                this.RunInMainlineAsync(() => {
                    // Domains are tried in order, and the first non-null answer wins. With
                    // {"a","b"}, "b" is asked only when "a" gives null; if both give null, the
                    // English text is returned.
                    foreach (string domain in this.m_TranslationDomains ?? new System.Collections.Generic.List<string> { this.m_TranslationDomain }) {
                        translated = this.m_Callback.I18NLookup(domain, english);
                        if (translated != null) {
                            break;
                        }
                    }
                    return null;
                });
            }
            // After a timeout or an exception translated is still null, so the English text comes
            // back.
            return translated ?? english;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string _(string english)
        {
            // Short alias used by the XAML and form helpers.
            return this.Translate(english);
        }

        /// <summary>
        /// Translates through the given translation domain instead of the plugin's own.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string _(string domain, string english)
        {
            string translated = null;
            if (this.m_Callback != null) {
                this.RunInMainlineAsync(() => {
                    // A single lookup in the given domain, with the same fallback to the English
                    // text.
                    translated = this.m_Callback.I18NLookup(domain, english);
                    return null;
                });
            }
            return translated ?? english;
        }

        /// <summary>
        /// One of the hub's application settings by name, or null.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public object GetSetting(string name)
        {
            // Null on a timeout, the same as for a missing setting.
            return this.RunInMainlineSync(() => this.m_Callback.GetSetting(name));
        }

        /// <summary>
        /// Raised when a configuration job needs the plugins' part of its metadata, such as the
        /// file server's install branch.
        /// </summary>
        public static event EventHandler<ConfigurationJobMetadataEventArgs> ConfigurationJobMetadataRequest;

        /// <summary>
        /// The addresses at which the file server may hold a file of an install branch: one for
        /// each server of the hub's "FileServerUrl" setting (comma-separated).
        /// </summary>
        public string[] GetUrlAlternatives(string branch, string fileName)
        {
            // A missing or non-string setting becomes "" and yields an empty array.
            string servers = this.GetSetting("FileServerUrl") as string ?? "";
            // " s1/ ,s2" with branch "main" and file "f.txt" gives "s1/main/f.txt" and
            // "s2/main/f.txt". Each entry is trimmed and loses trailing slashes before exactly one
            // slash is added.
            return servers.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(server => server.Trim().TrimEnd('/') + "/" + branch + "/" + fileName).ToArray();
        }

        /// <summary>
        /// The text at the first of the addresses that answers; null when none does.
        /// </summary>
        public string DownloadStringFromWebServer(string[] urls)
        {
            // Addresses are tried in order. Only a WebException moves on to the next; other
            // exceptions reach the caller. An empty array answers null.
            foreach (string url in urls) {
                try
                {
                    // Each address gets a fresh client, disposed after its attempt.
                    using (WebClient client = new WebClient()) {
                        return client.DownloadString(url);
                    }
                }
                catch (WebException)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Has the hub install its newest version from the file server, which stops the hub;
        /// false with the reason when it cannot.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool DoFileServerUpdate(out string message)
        {
            string text = null;
            // The out argument cannot be captured, so a local is. as bool? turns the null of a
            // timeout into false, with message null.
            bool done = (this.RunInMainlineSync(() => this.m_Callback.DoFileServerUpdate(out text)) as bool?) ?? false;
            message = text;
            return done;
        }

        /// <summary>
        /// Has the hub restart itself; false with the reason when it cannot.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool DoRestartDataHub(ref string message)
        {
            string text = null;
            // Whatever message held is overwritten, with null after a timeout.
            bool done = (this.RunInMainlineSync(() => this.m_Callback.DoRestartDataHub(out text)) as bool?) ?? false;
            message = text;
            return done;
        }

        /// <summary>
        /// True when the hub runs as a cloud (SkkyHub) configuration.
        /// </summary>
        public bool IsCloudConfiguration
        {
            // Every read is a round trip to the main thread; a timeout reads as false.
            get { return (this.RunInMainlineSync(() => this.m_Callback.IsCloudConfiguration()) as bool?) ?? false; }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public LicenseInfo GetLicenseInfo()
        {
            // Null on a timeout or failure.
            return this.RunInMainlineSync(() => this.m_Callback.GetLicenseInfo()) as LicenseInfo;
        }

        /// <summary>
        /// True when the hub's licence table holds a node licence of the named type.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool HaveNodeLicense(string name)
        {
            LicenseInfo info = this.GetLicenseInfo();
            // Without licence information the answer is false.
            return info != null && info.HaveNodeLicense(name);
        }

        /// <summary>
        /// The licence codes switched off in the hub's feature settings.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string[] GetDisabledLicenseCodes(out string message)
        {
            string text = null;
            string[] codes = this.RunInMainlineSync(() => this.m_Callback.GetDisabledLicenseCodes(out text)) as string[];
            message = text;
            // Never null: an answer that is missing or of another type becomes an empty array.
            return codes ?? new string[0];
        }

        public string[] GetDisabledLicenseCodes()
        {
            string message;
            // The host's message is discarded.
            return this.GetDisabledLicenseCodes(out message);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool SetWindowIcon(Form window)
        {
            // With an empty m_IconPath the window keeps its icon. Otherwise the icon file is
            // loaded here, and the method returns true in both cases.
            if (this.m_IconPath.Length > 0) {
                window.Icon = new Icon(this.m_IconPath);
            }
            return true;
        }

        /// <summary>
        /// filename is appended directly to m_InstallDir unless it is a full path. A missing file returns
        /// default(SettingsType), which is null for reference types. Parse errors are logged and
        /// also return the default.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public SettingsType ReadConfigFile<SettingsType>(string filename, XmlAttributeOverrides overrides = null)
        {
            // A rooted name is used as it stands; a relative one is appended to m_InstallDir,
            // which already ends with a separator.
            string path = Path.IsPathRooted(filename) ? filename : this.m_InstallDir + filename;
            if (!File.Exists(path)) {
                return default (SettingsType);
            }

            SettingsType settings;
            XmlSerializer serializer = null;
            FileStream fileStream = null;
            BufferedStream bufferedStream = null;
            try
            {
                serializer = overrides == null ? new XmlSerializer(typeof(SettingsType)) : new XmlSerializer(typeof(SettingsType), overrides);
                // FileShare.ReadWrite lets the file open even while another handle has it open for
                // writing.
                fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // A 32768-byte buffer sits between the serializer and the file.
                bufferedStream = new BufferedStream(fileStream, 32768);
                object deserialized = serializer.Deserialize(bufferedStream);
                settings = (SettingsType)(deserialized);
            }
            catch (Exception ex)
            {
                // The log line names the file as given, not the expanded path.
                this.DataHubLog(PluginClass.Constants.PluginLogFacility, PluginClass.Constants.LogSeverityError, PluginClass.Constants.ReadConfigErrorPrefix + filename + PluginClass.Constants.ConfigErrorSeparator + ex.Message);
                // The streams are closed in reverse order of opening; the null checks cover
                // failures before either was opened.
                if (bufferedStream != null) {
                    bufferedStream.Close();
                }

                if (fileStream != null) {
                    fileStream.Close();
                }

                return default (SettingsType);
            }
            // The success path closes the same two streams.
            bufferedStream.Close();
            fileStream.Close();
            return settings;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool WriteConfigFile<SettingsType>(SettingsType settings, string filename)
        {
            string errMsg;
            // The error text is dropped; only the flag reaches the caller.
            return WriteConfigFile(settings, filename, null, out errMsg);
        }

        /// <summary>
        /// As above, with the serializer's attribute overrides; errMsg holds the failure, or null.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool WriteConfigFile<SettingsType>(SettingsType settings, string filename, XmlAttributeOverrides overrides, out string errMsg)
        {
            errMsg = null;
            // The same path rule as ReadConfigFile.
            string path = Path.IsPathRooted(filename) ? filename : this.m_InstallDir + filename;
            XmlSerializer serializer = null;
            FileStream fileStream = null;
            StreamWriter writer = null;
            try
            {
                serializer = overrides == null ? new XmlSerializer(typeof(SettingsType)) : new XmlSerializer(typeof(SettingsType), overrides);
                // FileMode.Create makes the file, or cuts an existing one to zero length, before
                // writing.
                fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
                // StreamWriter writes the XML as UTF-8.
                writer = new StreamWriter(fileStream);
                serializer.Serialize(writer, settings);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                this.DataHubLog(PluginClass.Constants.PluginLogFacility, PluginClass.Constants.LogSeverityError, PluginClass.Constants.WriteConfigErrorPrefix + filename + PluginClass.Constants.ConfigErrorSeparator + ex.Message);
                if (writer != null) {
                    writer.Close();
                }

                if (fileStream != null) {
                    fileStream.Close();
                }

                return false;
            }
            // Closing the writer first flushes its buffered text into the file stream before that
            // stream is closed.
            writer.Close();
            fileStream.Close();
            return true;
        }

        /// <summary>
        /// As WriteConfigFile, with the reason of a failure in errorMsg (null when written).
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool WriteConfigFile<SettingsType>(SettingsType settings, string filename, out string errorMsg)
        {
            // Forwards with no attribute overrides.
            return WriteConfigFile(settings, filename, null, out errorMsg);
        }

        /// <summary>
        /// The host's parent window for the configuration page, assigned in OnInternalInitConfig.
        /// </summary>
        private WindowWrapper m_ParentWindow;

        /// <summary>
        /// Set by SetCallback and used only inside delegates run on the main thread.
        /// </summary>
        private DHMainCallbackBase m_Callback;

        /// <summary>
        /// Set by InvokeCallback once a synchronous call's result is stored.
        /// </summary>
        private bool m_InvokeDone;

        public bool m_FirstActivation;

        /// <summary>
        /// True only after OnInternalInitConfig has returned a window handle.
        /// </summary>
        public bool m_HaveConfig;

        /// <summary>
        /// False for plugins the hub leaves unloaded when it runs only for configuration.
        /// </summary>
        public bool m_LoadWhenConfigRun = true;

        public string m_LicenseAbbrev;

        public string m_IconLabel;

        public string m_ConfigLabel;

        public string m_Manufacturer;

        public string m_Publisher;

        public string m_Copyright;

        public string m_ConfigFile;

        /// <summary>
        /// The folder that {config} stands for in RewritePlaceholders and InsertPlaceholders.
        /// </summary>
        public string m_ConfigDir;

        public string m_ProductName;

        /// <summary>
        /// Used in the names of firewall rules.
        /// </summary>
        public string m_PluginName;

        public string m_IconFile;

        /// <summary>
        /// SetWindowIcon loads the icon from here when this is not empty.
        /// </summary>
        public string m_IconPath;

        /// <summary>
        /// The single lookup domain while m_TranslationDomains is null.
        /// </summary>
        public string m_TranslationDomain;

        /// <summary>
        /// The translation domains to look texts up in, in order; when null, m_TranslationDomain.
        /// </summary>
        public System.Collections.Generic.List<string> m_TranslationDomains;

        /// <summary>
        /// Set by OnInternalInitConfig.
        /// </summary>
        public bool m_IsConfigRun;

        public bool m_IsService;

        /// <summary>
        /// Two minutes after the first cross-thread RunInMainlineSync.
        /// </summary>
        private TimeSpan m_InvokeTimeout;

        /// <summary>
        /// The hidden form on the main thread; every call from another thread is posted through it.
        /// </summary>
        private InvisibleForm m_InvokeForm;

        /// <summary>
        /// Managed id of the thread that constructed the last plugin; 0 before any plugin exists.
        /// </summary>
        public static int m_MainThreadId;

        /// <summary>
        /// The plugin most recently constructed, which owns the main thread.
        /// </summary>
        public static PluginClass m_MainThread;

        /// <summary>
        /// Status domain, branch and point names, filled by the static constructor.
        /// </summary>
        public static string STATUS_DOMAIN;

        public static string BRANCH_MAINSTATUS;

        public static string BRANCH_WEBSERVER;

        public static string BRANCH_LABELSTATUS;

        public static string BRANCH_CLIENTIDSTATUS;

        public static string POINT_BASECLIENTCOUNT;

        public static string POINT_CANBESERVER;

        public static string POINT_CANBECLIENT;

        /// <summary>
        /// The codes, separators and texts of command replies and log lines.
        /// </summary>
        public static class Constants
        {
            /// <summary>
            /// Enum values cast to int so they fit the integer overload of DataHubLog.
            /// </summary>
            public const int PluginLogFacility = (int)LogFacility.Plugin;
            public const int LogSeverityError = (int)LogLevel.DHTL_ERROR;
            public const int LogSeverityInfo = (int)LogLevel.DHTL_INFO;
            public const string TimeoutMessagePrefix = "Main thread did not answer within ";
            public const string TimeoutMessageSuffix = " ms";
            public const string ReadConfigErrorPrefix = "Cannot read configuration file ";
            public const string WriteConfigErrorPrefix = "Cannot write configuration file ";
            public const string ConfigErrorSeparator = ": ";
            /// <summary>
            /// A name holding this is a full path, not one under the installation folder.
            /// </summary>
            public const string PathMarker = ":";
            /// <summary>
            /// A double quote. It encloses every argument of a reply and also separates the code
            /// from the text.
            /// </summary>
            public const string ArgumentDelimiter = "\"";
            /// <summary>
            /// Added at the end of every reply.
            /// </summary>
            public const string ResponseTerminator = "";
            public const string ReasonPrefix = ": ";
            /// <summary>
            /// Code 0 is success; CommandSuccess sends it in both positions.
            /// </summary>
            public const int SuccessCode = 0;
            public const string SuccessText = "Success";
            public const string UnknownErrorText = "Unknown error";
            public const int ErrorCode1 = 1;
            public const string ErrorText1 = "Error 1";
            public const int ErrorCode2 = 2;
            public const string ErrorText2 = "Error 2";
            public const int ErrorCode3 = 3;
            public const string ErrorText3 = "Error 3";
            public const int ErrorCode4 = 4;
            public const string ErrorText4 = "Error 4";
            public const int ErrorCode5 = 5;
            public const string ErrorText5 = "Error 5";
            public const int ErrorCode6 = 6;
            public const string ErrorText6 = "Error 6";
            public const int ErrorCode7 = 7;
            public const string ErrorText7 = "Error 7";
            public const int ErrorCode8 = 8;
            public const string ErrorText8 = "Error 8";
            public const int ErrorCode9 = 9;
            public const string ErrorText9 = "Error 9";
            public const int ErrorCode10 = 10;
            public const string ErrorText10 = "Error 10";
            public const int ErrorCode11 = 11;
            public const string ErrorText11 = "Error 11";
            public const int ErrorCode12 = 12;
            public const string ErrorText12 = "Error 12";
            public const int ErrorCode13 = 13;
            public const string ErrorText13 = "Error 13";
            public const int ErrorCode14 = 14;
            public const string ErrorText14 = "Error 14";
            public const int ErrorCode15 = 15;
            public const string ErrorText15 = "Error 15";
            public const int ErrorCode16 = 16;
            public const string ErrorText16 = "Error 16";
            public const int ErrorCode17 = 17;
            /// <summary>
            /// The text of code 17, which the base ProcessDataHubCommand returns for every command.
            /// </summary>
            public const string ErrorText17 = "Command not handled by this plugin";
        }

        /// <summary>
        /// Runs once, before the type is first used. It sets the main thread id to 0 and loads each
        /// status name from Initialization.Initializer by the number given.
        /// </summary>
        static PluginClass()
        {
            PluginClass.m_MainThreadId = 0;
            PluginClass.STATUS_DOMAIN = Initialization.Initializer.GetString(2056);
            PluginClass.BRANCH_MAINSTATUS = Initialization.Initializer.GetString(2072);
            PluginClass.BRANCH_WEBSERVER = Initialization.Initializer.GetString(2084);
            PluginClass.BRANCH_LABELSTATUS = Initialization.Initializer.GetString(2106);
            PluginClass.BRANCH_CLIENTIDSTATUS = Initialization.Initializer.GetString(2114);
            PluginClass.POINT_BASECLIENTCOUNT = Initialization.Initializer.GetString(2134);
            PluginClass.POINT_CANBESERVER = Initialization.Initializer.GetString(2176);
            PluginClass.POINT_CANBECLIENT = Initialization.Initializer.GetString(2196);
        }
    }
}
