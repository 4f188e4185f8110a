/*
 * Formats a point's metadata range as text for a multi-binding. It gives the engineering-unit
 * range when EuLow and EuHigh are both valid, otherwise the open and close contact labels when
 * both are valid. In any other case it returns UnsetValue, so the binding falls back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Valrotia.DataHubAPI;

namespace RemoteConfig.Extras
{
    public class MetadataRangeToStringConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is PointMetaInfo metaInfo)
            {
                // HasFlag on the combined mask needs both bits set, so a point with only EuLow
                // valid falls through to the contact check.
                if (metaInfo.ValidFlags.HasFlag(MetadataFlags.EuLow | MetadataFlags.EuHigh))
                    return $"{metaInfo.EuLow} - {metaInfo.EuHigh}";
                if (metaInfo.ValidFlags.HasFlag(MetadataFlags.Open | MetadataFlags.Close))
                    return $"{metaInfo.ContactOpenLabel} - {metaInfo.ContactCloseLabel}";
            }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion IMultiValueConverter Members
    }
}
