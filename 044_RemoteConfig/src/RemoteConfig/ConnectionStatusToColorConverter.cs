/*
 * Converts an integer connection status into a cached SolidColorBrush for binding. Data errors,
 * with or without an HTTP error, use one color; an HTTP-only error uses another; Connected uses a
 * default color. Any other value, including non-int input, gets a pink fallback. Each brush is
 * built on first use and reused until its color property is set again.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace RemoteConfig
{
    public class ConnectionStatusToColorConverter: IValueConverter
    {
        public Color HttpConnectionErrorColor 
        { 
            get { return m_HttpConnectionErrorColor; } 
            // Clearing the cached brush makes the next Convert build a new one with this color.
            set 
            { 
                m_HttpConnectionErrorColor = value;
                HttpConnectionErrorBrush = null;
            } 
        }
        public Color DataConnectionErrorColor 
        { 
            get { return m_DataConnectionErrorColor; } 
            set
            {
                m_DataConnectionErrorColor = value;
                DataConnectionErrorBrush = null;
            }
        }
        public Color DefaultColor 
        { 
            get { return m_DefaultColor; } 
            set
            {
                m_DefaultColor = value;
                DefaultBrush = null;
            }
        }

        private Color m_HttpConnectionErrorColor = Colors.Yellow;
        private Color m_DataConnectionErrorColor = Colors.Red;
        private Color m_DefaultColor = Colors.Transparent;
        /// <summary>
        /// This color has no setter, so the fallback brush is always pink.
        /// </summary>
        private Color m_UnexpectedValueErrorColor = Colors.Pink;
        private Brush HttpConnectionErrorBrush;
        private Brush DataConnectionErrorBrush;
        private Brush DefaultBrush;
        private Brush UnexpectedValueErrorBrush;

        public ConnectionStatusToColorConverter()
        {
        }

        /// <summary>
        /// Sets the three configurable colors; the fallback color keeps its default.
        /// </summary>
        public ConnectionStatusToColorConverter(Color httpErrorColor, Color dataErrorColor, Color defaultColor)
        {
            HttpConnectionErrorColor = httpErrorColor;
            DataConnectionErrorColor = dataErrorColor;
            DefaultColor = defaultColor;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Brush result;
            if (value is int)
            {
                switch ((int) value)
                {
                    // DataAndHttpError falls through to the DataError case. For example, a
                    // combined failure shows the data error color (red by default), not the HTTP
                    // one.
                    case ((int) UiConfig.ConnectionStatusType.DataAndHttpError):
                    case ((int) UiConfig.ConnectionStatusType.DataError):
                        // The brush is created only when the cache is null; afterwards the same
                        // instance is returned on every call.
                        DataConnectionErrorBrush = DataConnectionErrorBrush ?? new SolidColorBrush(DataConnectionErrorColor);
                        result = DataConnectionErrorBrush;
                        break;

                    case ((int) UiConfig.ConnectionStatusType.HttpError):
                        HttpConnectionErrorBrush = HttpConnectionErrorBrush ?? new SolidColorBrush(HttpConnectionErrorColor);
                        result = HttpConnectionErrorBrush;
                        break;

                    case ((int) UiConfig.ConnectionStatusType.Connected):
                        DefaultBrush = DefaultBrush ?? new SolidColorBrush(DefaultColor);
                        result = DefaultBrush;
                        break;

                    // An int outside the known statuses gets the fallback brush, as does any
                    // non-int value in the branch below.
                    default:
                        UnexpectedValueErrorBrush = UnexpectedValueErrorBrush ?? new SolidColorBrush(m_UnexpectedValueErrorColor);
                        result = UnexpectedValueErrorBrush;
                        break;
                }
            }
            else
            {
                UnexpectedValueErrorBrush = UnexpectedValueErrorBrush ?? new SolidColorBrush(m_UnexpectedValueErrorColor);
                result = UnexpectedValueErrorBrush;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter: turning a brush back into a status is not supported.
            throw new NotImplementedException();
        }
    }
}
