namespace System.Windows.Threading
{
    /// <summary>
    /// The WebView's UI dispatcher for code that has no element of its own at hand: work queued
    /// here runs on the application's UI thread.
    /// </summary>
    public static class StaticDispatcher
    {
        static Dispatcher s_Dispatcher;

        static Dispatcher Current
        {
            get { return s_Dispatcher ?? (Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher); }
        }

        /// <summary>
        /// Makes the given dispatcher (the main view's) the one work is queued on.
        /// </summary>
        public static void Initialize(Dispatcher dispatcher)
        {
            s_Dispatcher = dispatcher;
        }

        public static bool CheckAccess()
        {
            return Current.CheckAccess();
        }

        public static DispatcherOperation BeginInvoke(Delegate method, params object[] args)
        {
            return Current.BeginInvoke(method, args);
        }

        public static DispatcherOperation BeginInvoke(Action action)
        {
            return Current.BeginInvoke(action);
        }

        public static DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority)
        {
            return Current.BeginInvoke(method, priority);
        }

        /// <summary>
        /// Runs the action on the UI thread once the delay (milliseconds) has passed.
        /// </summary>
        public static void BeginInvokeWithDelay(int milliseconds, Action action)
        {
            Valrotia.DataHubWebView.Helpers.DispatcherExtensions.BeginInvokeWithDelay(Current, milliseconds, action);
        }

        public static void BeginInvokeWithDelay(int milliseconds, Delegate method, params object[] args)
        {
            Valrotia.DataHubWebView.Helpers.DispatcherExtensions.BeginInvokeWithDelay(Current, milliseconds, method, args);
        }
    }
}
