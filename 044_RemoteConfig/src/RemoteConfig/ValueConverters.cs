/*
 * Display converters: one shortens multi-line text to a one-line preview, and the other builds a
 * BitmapImage from base-64 data or, when there is no data, from an application pack resource path.
 * Neither supports ConvertBack.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RemoteConfig
{
    /// <summary>
    /// Показывает первую строку многострочного текста
    /// </summary>
    public class FirstLineValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (str != null)
            {
                // Leading newlines are dropped so that text starting with blank lines still
                // previews its first line of content.
                string trimmed = str.TrimStart('\n', '\r');

                int nNewlinePos = trimmed.IndexOf('\n');
                if (nNewlinePos < 0)
                {
                    // '\r' is searched only when there is no '\n', which covers text that uses
                    // bare carriage returns.
                    nNewlinePos = trimmed.IndexOf('\r');
                    if (nNewlinePos < 0)
                    {
                        nNewlinePos = trimmed.Length;
                    }
                }
                int nLength = Math.Min(80, nNewlinePos);

                // take the first 80 characters or upto the first new line
                string str2 = trimmed.Substring(0, nLength ).Trim('\n','\r');

                // The ellipsis is added whenever anything was cut, so "abc\ndef" gives "abc ...".
                // A single line of 80 or fewer characters comes back unchanged.
                if( str2 != trimmed )
                {
                    str2 += " ...";
                }
    
                return str2;
            }

            // Non-string values, including null, give an empty string.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


    /// <summary>
    /// Convert base64 string to BitmapImage
    /// </summary>
    public class Base64ToBitmapConverter : IValueConverter
    {
        /// <param name="value">Base-64 string. If it is empty, then no image is returned</param>
        /// <param name="parameter">If <paramref name="parameter"/> is set then <see cref="Application"/> pack URI otherwise base-64 image</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BitmapImage image = null;
            try
            {
                if (value is string && !string.IsNullOrEmpty((string)value))
                {
                    var bytes = System.Convert.FromBase64String(value as string);
                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        image = new BitmapImage();
                        image.BeginInit();
                        // OnLoad makes EndInit read all the data at once, so the image stays
                        // usable after the using block disposes the stream.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = ms;
                        image.EndInit();

                    }
                }
                else
                {
                    if (parameter is string)
                    {
                        image = new BitmapImage(new Uri(string.Format("pack://application:,,,{0}", parameter), UriKind.Absolute));
                    }
                }

            }
            catch { }
            // Any failure, such as invalid base-64, undecodable image data or a bad URI, yields
            // null.
            return image;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
