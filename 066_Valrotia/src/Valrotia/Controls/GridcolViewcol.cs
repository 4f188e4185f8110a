using System.Windows;
using System.Windows.Controls;
namespace Valrotia.Controls
{
    /// <summary>
    /// Exposes Visibility as a dependency property so XAML bindings can show or hide the column;
    /// each change is copied to the base DataGridColumn.Visibility.
    /// </summary>
    public class ExtendedDataGridTemplateColumn : DataGridTemplateColumn
    {
        /// <summary>
        /// Default Visible matches a column's normal state, so the callback only fires once a
        /// binding or setter sets another value.
        /// </summary>
        public static readonly DependencyProperty VisibilityProperty =
                    DependencyProperty.Register("Visibility", typeof(Visibility), typeof(ExtendedDataGridTemplateColumn), new PropertyMetadata(Visibility.Visible, new PropertyChangedCallback(VisibilityChanged)));

        /// <summary>
        /// Dependency property for whether or not to show the column, since the visibility property is currently broken.
        /// </summary>
        public Visibility Visibility
        {
            get { return (Visibility)this.GetValue(VisibilityProperty); }
            set { this.SetValue(VisibilityProperty, value); }
        }

        /// <summary>
        /// Occurs when the value of the Visibility property on the ExtendedDataGridTemplateColumn changes
        /// </summary>
        /// <param name="d">The ExtendedDataGridTemplateColumn that changed</param>
        /// <param name="e">The DependencyPropertyChanged event arguments</param>
        private static void VisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGridColumn)d).Visibility = (Visibility)e.NewValue;
        }
    }

    /// <summary>
    /// Same pattern as the template column, for text columns.
    /// </summary>
    public class ExtendedDataGridTextColumn : DataGridTextColumn
    {
        /// <summary>
        /// Dependency property for whether or not to show the column, since the visibility property is currently broken.
        /// </summary>
        public static readonly DependencyProperty VisibilityProperty =
            DependencyProperty.Register("Visibility", typeof(Visibility), typeof(ExtendedDataGridTextColumn), new PropertyMetadata(Visibility.Visible, new PropertyChangedCallback(VisibilityChanged)));

        public Visibility Visibility
        {
            get { return (Visibility)this.GetValue(VisibilityProperty); }
            set { this.SetValue(VisibilityProperty, value); }
        }

        /// <summary>
        /// Copies the bound value into the base Visibility, which is what the grid reads.
        /// </summary>
        private static void VisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGridColumn)d).Visibility = (Visibility)e.NewValue;
        }
    }
}
