namespace System.Windows.Threading
{
    /// <summary>
    /// The WebView's UI dispatcher for code that has no element of its own at hand: work queued
    /// here runs on the application's UI thread.
    /// </summary>
    public static class StaticDispatcher
    {
        static Dispatcher Current
        {
            get { return Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher; }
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
    }
}
