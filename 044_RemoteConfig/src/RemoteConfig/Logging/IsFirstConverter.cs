/*
 * Tells whether the clause in values[1] is the first clause of the Condition in values[0], using
 * == against ConditionClauses[0].
 */
using Valrotia.NancyApi.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RemoteConfig.Logging
{
    public class IsFirstConverter : IMultiValueConverter
    {
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
            // Order matters: values[0] must be the Condition and values[1] the clause. An empty
            // clause list makes the index throw.
            return values[1] as ConditionClause == (values[0] as Condition).ConditionClauses[0];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
