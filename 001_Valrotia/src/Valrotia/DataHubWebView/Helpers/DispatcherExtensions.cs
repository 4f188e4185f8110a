using System;
using System.Windows;
using System.Windows.Threading;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView.Helpers
{
    /// <summary>
    /// Extends <see cref="Dispatcher"/> functionalities.
    /// </summary>
    public static class DispatcherExtensions
    {
        /// <summary>
        /// A more user friendly version of <see cref="Dispatcher.BeginInvoke(Delegate, object[])"/>
        /// </summary>
        public static void BeginInvokeWithDelay(this Dispatcher dispatcher, int milliseconds, Action a)
        {
            // Each call creates its own timer on the given dispatcher. The tick stops it first, so
            // the action runs once, on that dispatcher's thread, after the interval.
            DispatcherTimer d = new DispatcherTimer(DispatcherPriority.Normal, dispatcher);
            d.Tick += (sender, e) =>
            {
                (sender as DispatcherTimer).Stop();
                a();
            };
            // The interval comes from milliseconds alone; 1500 gives 1.5 seconds. A negative value
            // makes the interval invalid.
            d.Interval = new TimeSpan(0, 0, 0, 0, milliseconds);
            d.Start();
        }

        /// <summary>
        /// A more user friendly version of <see cref="Dispatcher.BeginInvoke(Delegate, object[])"/>
        /// </summary>
        public static void BeginInvokeWithDelay(this Dispatcher dispatcher, int milliseconds, Delegate d, params object[] args)
        {
            DispatcherTimer dt = new DispatcherTimer(DispatcherPriority.Normal, dispatcher);
            dt.Tick += (sender, e) =>
            {
                (sender as DispatcherTimer).Stop();
                // DynamicInvoke needs args to match the delegate's parameters in count and type; a
                // mismatch throws when the timer fires, not when this is called.
                d.DynamicInvoke(args);
            };
            dt.Interval = new TimeSpan(0, 0, 0, 0, milliseconds);
            dt.Start();
        }
    }
}
