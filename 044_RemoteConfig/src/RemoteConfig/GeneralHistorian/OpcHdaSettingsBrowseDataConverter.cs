/*
 * Turns a stored, XML-serialized collection of BrowseInformation into the number of entries it
 * holds, using the same serializer type as the HDA browser code. Null or empty text gives 0
 * without parsing; ConvertBack throws, so the binding is one-way.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Xml.Serialization;
using System.Globalization;

namespace RemoteConfig.GeneralHistorian
{
    public class OpcHdaSettingsBrowseDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value.ToString() != "")
            {
                ObservableCollection<BrowseInformation> browseInfos = new ObservableCollection<BrowseInformation>();
                var ser = new XmlSerializer(browseInfos.GetType());
                using (System.IO.TextReader reader = new System.IO.StringReader(value.ToString()))
                {
                    browseInfos = (ObservableCollection<BrowseInformation>)ser.Deserialize(reader);
                }
                // For example, XML holding three BrowseInformation elements yields 3.
                return browseInfos.Count;
            }
            return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
