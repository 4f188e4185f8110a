/*
 * Lists tunnel names for a settings-editor template. The constructor loads the XAML and then calls
 * LoadTunnelNames, which has an empty body. TunnelNameConverter starts from the bound element and
 * climbs the visual tree to its Window. It reads that window's "OwnerThread" property through
 * reflection and returns the sorted first field of each tunnel-info entry.
 */
using Valrotia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace Plugin_TunnelHistorian
{
    /// <summary>
    /// Interaction logic for DataTemplates.xaml
    /// </summary>
    public partial class DataTemplates : UserControl
    {
        public DataTemplates()
        {
            this.InitializeComponent();
            LoadTunnelNames();
        }

        private void LoadTunnelNames()
        {
        }
    }
    public class TunnelNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                              object parameter, System.Globalization.CultureInfo culture)
        {
            DependencyObject item = value as DependencyObject;
            List<string> result = new List<string>();

            // The loop climbs until it reaches a Window or runs out of parents, so item ends as
            // either the Window or null.
            while (item != null && !(item is Window))
            {
                item = VisualTreeHelper.GetParent(item);
            }

            if (item != null)
            {
                // Reflection works on any window type; a window that has no OwnerThread property
                // simply yields the empty list.
                var pi = item.GetType().GetProperty("OwnerThread");
                if (pi != null)
                {
                    ThreadClass thread = (ThreadClass)pi.GetValue(item);
                    if (thread != null)
                    {
                        // Only element 0 of each tunnel-info entry is kept, and it is sorted
                        // ordinally by the culture's default string order.
                        result = thread.GetTunnelInfo().Select(x => x[0]).ToList();
                        result.Sort();
                    }
                }
            }

            // When no window, property or thread is found, an empty list is returned rather than
            // null.
            return result;
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
