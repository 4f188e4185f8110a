/*
 * Supplies the list of forwarding strategy labels shown in a settings editor drop-down.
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
    public class ForwardingStrategyListConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // When the bound value is a SettingsEditor whose UserData is a GeneralHistorianConfig,
            // the labels come from that config's own strategies in collection order; otherwise the
            // general list from ForwardingManager is used.
            Valrotia.Wpf.SettingsEditor settingsEditor = value as Valrotia.Wpf.SettingsEditor;
            GeneralHistorianConfig config = (settingsEditor == null ? null : settingsEditor.UserData as GeneralHistorianConfig);
            List<string> list;
            if (config == null)
            {
                list = Valrotia.Historian.ForwardingManager.GetForwardingStrategies();
            }
            else
            {
                list = config.ForwardingStrategies.Select<Valrotia.Historian.ForwardingStrategy, string>((Valrotia.Historian.ForwardingStrategy x) => x.Label).ToList();
            }
            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way only, so the list is never written back.
            throw new NotSupportedException();
        }

        #endregion
    }
}
