/*
 * One editable row for a condition clause. A HideCombine property hides the row's combine
 * selector. Edits to the active checkbox, the combine box and the left-hand text box are raised as
 * ConditionChanged, and the two point buttons are raised as LhsPointSelected and RhsPointSelected.
 * ConditionSelector has handlers for these events: one refreshes the expression preview, and the
 * others insert the selected data point into the row's text.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;

namespace RemoteConfig.Logging
{
    /// <summary>
    /// Interaction logic for ConditionLine.xaml
    /// </summary>
    public partial class ConditionLine : UserControl
    {
        public bool HideCombine
        {
            get { return (bool)GetValue(HideCombineProperty); }
            set { SetValue(HideCombineProperty, value); }
        }

        // Using a DependencyProperty as the backing store for HideCombine.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HideCombineProperty =
            DependencyProperty.Register("HideCombine", typeof(bool), typeof(ConditionLine), new PropertyMetadata(false, HideCombineChanged));

        /// <summary>
        /// Hidden keeps the combine box's layout space instead of collapsing it. The cast holds
        /// because the property is registered on ConditionLine.
        /// </summary>
        private static void HideCombineChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as ConditionLine).CBCombine.Visibility = (bool)e.NewValue ? Visibility.Hidden : Visibility.Visible;
        }

        public event EventHandler ConditionChanged;
        public event EventHandler LhsPointSelected;
        public event EventHandler RhsPointSelected;

        public ConditionLine()
        {
            InitializeComponent();
        }

        //***************** PUBLIC EVENTS ************************
        private void BLhsPoint_Click(object sender, RoutedEventArgs e)
        {
            LhsPointSelected?.Invoke(this, e);
        }

        private void BRhsPoint_Click(object sender, RoutedEventArgs e)
        {
            RhsPointSelected?.Invoke(this, e);
        }

        private void CBActive_Checked(object sender, RoutedEventArgs e)
        {
            FireConditionChanged();
        }

        private void CBCombine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FireConditionChanged();
        }

        private void TBLhs_TextChanged(object sender, TextChangedEventArgs e)
        {
            FireConditionChanged();
        }

        /// <summary>
        /// The method is public so other code can force a refresh. It always sends a new empty
        /// EventArgs instead of the triggering event's arguments.
        /// </summary>
        public void FireConditionChanged()
        {
            ConditionChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// SourceUpdated fires after the binding has written the text back to the clause, so
        /// listeners that rebuild from the model see the new value. WPF raises it only if the
        /// binding sets NotifyOnSourceUpdated.
        /// </summary>
        private void TBLhs_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            FireConditionChanged();
        }
    }
}
