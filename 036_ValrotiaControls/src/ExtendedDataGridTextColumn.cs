/*
 * Adds a bindable Visibility dependency property to a DataGrid text column. Its change callback
 * writes each new value to the inherited column Visibility.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.Controls
{
    public class ExtendedDataGridTextColumn : DataGridTextColumn
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            "Visibility",
            typeof(Visibility),
            typeof(ExtendedDataGridTextColumn),
            new PropertyMetadata(Visibility.Visible, VisibilityChanged)
        );

        /// <summary>
        /// The base property stays reachable through a base-typed reference, and the callback keeps
        /// it equal to this one.
        /// </summary>
        public new Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        /// <summary>
        /// Assigning through DataGridTextColumn sets the inherited property, not this registered
        /// one.
        /// </summary>
        private static void VisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGridTextColumn)d).Visibility = (Visibility)e.NewValue;
        }

    }
}
