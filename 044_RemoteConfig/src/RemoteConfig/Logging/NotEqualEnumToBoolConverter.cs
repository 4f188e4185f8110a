/*
 * Three one-way WPF value converters for the logging UI. Two turn a bool into a fresh list of
 * combo-box choices, and one reports whether a string differs from the converter parameter.
 * ConvertBack throws in all three, so any binding that writes back through them fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;
using Valrotia.NancyApi.Client;
using Valrotia;
using Valrotia.NancyApi.Model;


namespace RemoteConfig.Logging
{
    public class RowHandlingToItemListConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing throws when value is null or not a bool.
            bool isKey = (bool)value;
            // With true the result is "", "<point>", "<key>"; with false it is only the first two.
            var list = new ObservableCollection<string>() { "", "<point>" };
            if (isKey)
            {
                list.Add("<key>");
            }
            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class RowHandlingToPropertyListConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isKey = (bool)value;
            // A new collection is built on every call, so changes the UI makes to one list never
            // leak into another.
            var list = new ObservableCollection<string>() { "", "name", "value", "quality", "timestamp", "timestampUTC", "timems" };
            // This is the inverse of RowHandlingToItemListConverter: false appends "<key>" as an
            // eighth entry, and true leaves seven.
            if (isKey == false)
               list.Add( "<key>");
            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class StringNotEqualConverter : IValueConverter
    {
         public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both values come from as-casts, so non-strings become null. Two nulls compare equal
            // and give false, and "abc" against "abc" also gives false.
            var isEqual = value as string;
            var param = parameter as string;
            return (isEqual != param);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
