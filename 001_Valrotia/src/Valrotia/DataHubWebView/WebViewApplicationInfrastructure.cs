using System;
using System.Windows.Data;
using Valrotia.DHSilverlightAPI;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Get First line of script and show with  "..."
    /// </summary>
    public class ScriptFirstLineConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value throws here, since ToString is called without a check.
            String myString = value.ToString();
            // Only the first line break counts, so "\r\n" endings cut at the '\r'; e.g. "a =
            // 1\r\nb = 2" shows as "a = 1 ...".
            int index = myString.IndexOfAny(new char[] { '\r', '\n' });
            if (index == -1)
                return myString;
            return myString.Substring(0, index) + " ...";
        }

        /// <summary>
        /// These converters are display-only; a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Converts a float value into a date string
    /// </summary>
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double)
            {
                // A double is read as an OLE Automation date, days since 30 Dec 1899 with the time
                // as the fraction; 1.5 is noon on 31 Dec 1899.
                DateTime dateTime = DateTime.FromOADate((double)value);
                // FromOADate gives an Unspecified kind, which ToLocalTime treats as UTC, so the
                // stored value is shifted into the viewer's time zone.
                value = dateTime.ToLocalTime();
            }
            // The binding's ConverterParameter is the format string; without one the date falls
            // through to its default ToString.
            if (value is DateTime && parameter is string)
            {
                DateTime inDateTime = (DateTime)value;
                return inDateTime.ToString((string)parameter);
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converts an integer point quality into a string, for presentation in data grids.
    /// </summary>
    public class QualityNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Any value Convert.ToInt32 cannot turn into an int, and any exception from
                // getQualityString, ends in the catch below.
                return DataHubPoint.getQualityString(System.Convert.ToInt32(value));
            }
            catch
            {
                return "Unknown";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Represents a Data Hub server.
    /// </summary>
    public class Domain : System.Windows.DependencyObject
    {
        public static readonly System.Windows.DependencyProperty DomainNameProperty;
        public static readonly System.Windows.DependencyProperty IsConnectedProperty;

        public Domain()
        {
        }

        public string DomainName
        {
            get
            {
                return (string)this.GetValue(Domain.DomainNameProperty);
            }
            set
            {
                this.SetValue(Domain.DomainNameProperty, value);
            }
        }

        public bool IsConnected
        {
            get
            {
                return (bool)this.GetValue(Domain.IsConnectedProperty);
            }
            set
            {
                this.SetValue(Domain.IsConnectedProperty, value);
            }
        }

        static Domain()
        {
            // Registered with null metadata, so DomainName defaults to null until set.
            Domain.DomainNameProperty = System.Windows.DependencyProperty.Register("DomainName", typeof(string), typeof(Domain), null);
            // With null metadata IsConnected defaults to false, so the getter's cast to bool never
            // sees null.
            Domain.IsConnectedProperty = System.Windows.DependencyProperty.Register("IsConnected", typeof(bool), typeof(Domain), null);
        }
    }
    /// <summary>
    /// Event Arguments describing the attempt and outcome when connecting to a Data Hub server for the first time.
    /// </summary>
    public class DataHubConnectionEventArgs : EventArgs
    {
        public bool Succeeded;
        public string Message;

        public DataHubConnectionEventArgs(bool succeeded, string message)
        {
            Succeeded = succeeded;
            Message = message;
        }
    }

    /// <summary>
    /// Event Arguments describing an error encountered when requesting particular data.  
    /// This may or may not indicate a failure which prevents establishment of a connection,
    /// as some errors are contingent on asking for non-existent values and are expected to  
    /// occur when exploring a new domain.
    /// </summary>
    public class DataHubDataErrorEventArgs : EventArgs
    {
        public bool Succeeded;
        public string Message;
        public string PointName;
        public int DataHubStatusCode;

        public DataHubDataErrorEventArgs(bool succeeded, string message, string pointName, int dataHubStatusCode)
        {
            Succeeded = succeeded;
            Message = message;
            PointName = pointName;
            DataHubStatusCode = dataHubStatusCode;
        }
    }

    /// <summary>
    /// Event Arguments describing a messages sent by Data Hub over the WebSocket onMessage event.
    /// </summary>
    public class DataHubMessageEventArgs : EventArgs
    {
        public string Verb;
        public string[] Arguments;

        public DataHubMessageEventArgs(string verb, string[] arguments)
        {
            Verb = verb;
            Arguments = arguments;
        }
    }
}
