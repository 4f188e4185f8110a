/*
 * Summarises an EventTrigger as short display text chosen by its Type string. Unknown types, and
 * values that are not triggers, give an empty string.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RemoteConfig.Logging
{
    public class TriggerExpressionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var retValue = string.Empty;
            if (value is EventTrigger eventtrigger)
                switch (eventtrigger.Type)
                {
                    case "ValueTrigger":
                        retValue = eventtrigger.Point ?? "";
                        // The deadband is shown only when it is set and non-zero. Example: Point
                        // "P1" with Deadband 0.5 gives "P1 +/- 0.5", and a null Point leaves just
                        // " +/- 0.5". Interpolation formats numbers with the thread's current
                        // culture, not the culture argument.
                        if (eventtrigger.Deadband is {} && eventtrigger.Deadband != 0)
                            retValue += $" +/- {eventtrigger.Deadband}";
                        break;
                    case "TimerTrigger":
                        retValue = $"Every {eventtrigger.Repeatrate} sec.";
                        break;
                    case "TimeOfDayTrigger":
                        retValue = "Time of day";
                        break;
                    case "NoTrigger":
                        retValue = "None";
                        break;
                    case "AfterTrigger":
                        retValue = $"After {eventtrigger.Delaysecs} sec.";
                        break;
                }

            return retValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
