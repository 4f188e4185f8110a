/*
 * Counts the enabled bridges in a bound bridge collection for display; a null input gives -1 so a
 * binding can tell "no data" from zero enabled bridges.
 */
using System;
using System.Linq;
using System.Security.Authentication;
using RemoteConfig.Extras;
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;
using Valrotia.NancyApi.Client;

namespace RemoteConfig.Bridging
{
	public class ActiveCountConverter : System.Windows.Data.IValueConverter
    {
        public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var		_bridges = value as System.Collections.ObjectModel.ObservableCollection<Valrotia.NancyApi.Model.Bridge>;
            int		_result = -1;

            if (value != null)
            {
                // Each bridge whose IsEnabled holds true counts once; for example, flags true,
                // false, true give 2.
                _result = _bridges.Count(x=>x.IsEnabled.Value == true);
        	}

            return _result;
        }

        public object ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
