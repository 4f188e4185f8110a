/*
 * Builds a one-line text preview of an MQTT parser configuration for a WPF multi-binding. The
 * header, point and trailer formats are joined, with null parts treated as empty, and newline
 * characters are removed. Only values[0] is read; if it is not an MqttParserConfig, UnsetValue is
 * returned so the binding falls back to its default.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.MqttClient
{
    public class MessageFormatShortner : IMultiValueConverter
    {
        string ShortenFormat(MqttParserConfig format)
        {
            int cLen = 80;
            var sb = new StringBuilder();
            sb.Append(format.MessageHeaderFormat ?? "");
            sb.Append(format.MessagePointFormat ?? "");
            sb.Append(format.MessageTrailerFormat ?? "");
            var msg = sb.ToString().Replace("\n", "");
            // Example: a 100-character result keeps its first 80 characters and gets " ..."
            // appended, giving 84 characters; text of 80 or fewer is returned whole.
            if (msg.Length > cLen)
            {
                msg = msg.Substring(0, cLen) + " ..."; 
            }
            return msg;
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var item = values[0] as MqttParserConfig;
            if (item != null)
            {
                return ShortenFormat(item);
            }
            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
