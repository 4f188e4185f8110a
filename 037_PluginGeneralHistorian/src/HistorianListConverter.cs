/*
 * Supplies, for a settings editor drop-down, the labels of connections whose historian type can
 * act as a forwarding source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Globalization;


namespace Plugin_GeneralHistorian
{
    public class HistorianListConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<string> list = null;
            Valrotia.Wpf.SettingsEditor settingsEditor = value as Valrotia.Wpf.SettingsEditor;
            // Without a SettingsEditor whose UserData is a GeneralHistorianConfig, the list is
            // empty and the drop-down shows no choices.
            GeneralHistorianConfig config = (settingsEditor == null ? null : settingsEditor.UserData as GeneralHistorianConfig);
            if (config == null)
            {
                list = new List<string>();
            }
            else
            {
                // Keeps the connections for which GetIsForwardingSource reports true for their
                // historian type, in connection order, and returns their labels.
                list = config.Connections.Where<Valrotia.Historian.HistorianConnection>((Valrotia.Historian.HistorianConnection x) => Valrotia.Historian.Historian.GetIsForwardingSource(x.HistorianType) == true).Select<Valrotia.Historian.HistorianConnection, string>((Valrotia.Historian.HistorianConnection x) => x.Label).ToList();
            }
            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way only.
            throw new NotSupportedException();
        }

        #endregion
    }
}
