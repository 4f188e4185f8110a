/*
 * Gives a DataGrid template column a Visibility dependency property that can take a binding. Each
 * change is copied into the inherited column Visibility, which the grid reads.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.Controls
{
    public class ExtendedDataGridTemplateColumn : DataGridTemplateColumn
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            "Visibility",
            typeof(Visibility),
            typeof(ExtendedDataGridTemplateColumn),
            new PropertyMetadata(Visibility.Visible, VisibilityChanged)
        );

        /// <summary>
        /// new hides the inherited property, so code holding the column as a base type sees only
        /// the copy set by the callback.
        /// </summary>
        public new Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }

        /// <summary>
        /// The cast makes the assignment reach the inherited Visibility rather than this hiding
        /// property.
        /// </summary>
        private static void VisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DataGridTemplateColumn)d).Visibility = (Visibility)e.NewValue;
        }
    }
}
