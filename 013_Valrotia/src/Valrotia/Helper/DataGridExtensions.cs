/*
 * Attached properties that give a DataGridCell a tooltip once the cell loads. Setting
 * IsToolTipBindingEnabled to true on a cell subscribes its Loaded event. On load, the handler
 * copies the ToolTipBinding value into the cell's ToolTip and then unsubscribes, so the copy
 * happens once per subscription. ToolTipBinding must therefore be set before the cell loads,
 * because a later change to it is not copied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Valrotia.Helper
{
    public class DataGridExtensions
    {
        public static readonly DependencyProperty ToolTipBindingProperty =
            DependencyProperty.RegisterAttached("ToolTipBinding", typeof(object), typeof(DataGridExtensions), new PropertyMetadata(null));

        public static readonly DependencyProperty IsToolTipBindingEnabled =
            DependencyProperty.RegisterAttached("IsToolTipBindingEnabled", typeof(bool), typeof(DataGridExtensions),
                                                new PropertyMetadata(false, OnIsToolTipBindingEnabledChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetToolTipBinding(DependencyObject obj)
        {
            return obj.GetValue(ToolTipBindingProperty);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetToolTipBinding(DependencyObject obj, object value)
        {
            obj.SetValue(ToolTipBindingProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsToolTipBindingEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsToolTipBindingEnabled);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsToolTipBindingEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsToolTipBindingEnabled, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnIsToolTipBindingEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGridCell cell = d as DataGridCell;
            // Targets other than a DataGridCell are ignored, so enabling this on any other element
            // has no effect.
            if (cell == null) { return; }

            bool oldEnabled = (bool)e.OldValue;
            bool newEnabled = (bool)e.NewValue;

            // The handler is added only on a false-to-true change and removed only on a
            // true-to-false change, so one cell never holds two subscriptions.
            if (oldEnabled != newEnabled)
            {
                if (newEnabled)
                {
                    cell.Loaded += cell_Loaded;
                }
                else
                {
                    cell.Loaded -= cell_Loaded;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void cell_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (cell == null) { return; }

            object binding = GetToolTipBinding(cell);
            // If no tooltip value is set yet, the handler stays subscribed and tries again on the
            // cell's next Loaded event.
            if (binding == null) { return; }

            cell.ToolTip = binding;

            // Detaching after a successful assignment means later reloads keep the tooltip already
            // set instead of copying the value again.
            cell.Loaded -= cell_Loaded;
        }
    }
}
