using System.Windows;

namespace Valrotia.DataHubWebView.Helpers
{
    /// <summary>
    /// Helpers for <see cref="DependencyObject"/> type and subtypes.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Clear a <see cref="DependencyProperty"/> from its binding, setting its old value back.
        /// </summary>
        public static void ClearBinding(this DependencyObject dobj, DependencyProperty dprop)
        {
            // Null object or property makes this a no-op. Clearing drops the binding; setting the
            // saved value back leaves a local value, so a read returns the same value afterwards.
            if (dobj != null && dprop != null)
            {
                var oldValue = dobj.GetValue(dprop);
                dobj.ClearValue(dprop);

                // Set old value back because we don't want to lose it, just the databinding.
                dobj.SetValue(dprop, oldValue);
            }
        }
    }
}
