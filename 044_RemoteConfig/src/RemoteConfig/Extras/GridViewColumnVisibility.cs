/*
 * Attached property that, once set on a GridViewColumnHeader, ties the column's width to the
 * header's visibility. A collapsed header shrinks its column to zero width, and a visible one
 * returns it to automatic width.
 */
using System.Windows.Controls;
using System.Windows;

namespace RemoteConfig.Extras {
    public class GridViewColumnVisibility {
        public static readonly DependencyProperty CollapseableColumnProperty =
            DependencyProperty.RegisterAttached("CollapseableColumn", typeof(bool), typeof(GridViewColumnVisibility),
            new UIPropertyMetadata(false, OnCollapseableColumnChanged));

        public static bool GetCollapseableColumn(DependencyObject d) {
            return (bool)d.GetValue(CollapseableColumnProperty);
        }

        public static void SetCollapseableColumn(DependencyObject d, bool value) {
            d.SetValue(CollapseableColumnProperty, value);
        }

        private static void OnCollapseableColumnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) {
            var header = sender as GridViewColumnHeader;

            if (header == null)
                return;

            // Removing before adding keeps one subscription per header however often the property
            // changes. The handler is attached when the value is set to false as well as true.
            header.IsVisibleChanged -= AdjustWidth;
            header.IsVisibleChanged += AdjustWidth;

        }


        private static void AdjustWidth(object sender, DependencyPropertyChangedEventArgs e) {
            var header = sender as GridViewColumnHeader;
            if (header == null)
                return;

            // A NaN width makes the column size itself to its content again.
            header.Column.Width = header.Visibility == Visibility.Collapsed ? 0 : double.NaN;
        }
    }


}
