/*
 * Two one-way value converters for data grid bindings. RowColorConverter picks a row brush from an
 * AEConditionStatus. It uses the DataHubAlarmControl passed as the converter parameter both to map
 * the raw severity to a level and to supply the brush for each level and state, and it falls back
 * to white. BoolToMarginConverter turns a bool into a Thickness, reading the sizes from the string
 * parameter when the value is true. ConvertBack throws in both, so they suit only one-way
 * bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Valrotia.DHSilverlightAPI;
using System.Windows.Media;
using System.Globalization;

namespace Valrotia.Controls
{

    public class RowColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            AEConditionStatus a = value as AEConditionStatus;
            DataHubAlarmControl c = parameter as DataHubAlarmControl;
            Brush b = null;
            // The severity is mapped only when both casts succeed; otherwise the level stays at
            // its default and the checks below are skipped.
            AlarmSeverityLevel l = (a != null && c != null) ? c.MapSeverityLevel(a.Severity) : default(AlarmSeverityLevel);
            if (a != null && c != null)
            {
                // The Acked flag is checked only for active conditions, so an inactive condition
                // uses the inactive brushes whether or not it was acknowledged.
                if (a.State.HasFlag(AEConditionState.Active))
                {
                    if (a.State.HasFlag(AEConditionState.Acked))
                    {
                        // A level other than Low, Medium or High leaves the brush null, which
                        // falls through to the white default.
                        switch (l)
                        {
                            case AlarmSeverityLevel.Low:
                                b = c.LowAckedBrush;
                                break;
                            case AlarmSeverityLevel.Medium:
                                b = c.MediumAckedBrush;
                                break;
                            case AlarmSeverityLevel.High:
                                b = c.HighAckedBrush;
                                break;
                        }
                    }
                    else
                    {
                        switch (l)
                        {
                            case AlarmSeverityLevel.Low:
                                b = c.LowActiveBrush;
                                break;
                            case AlarmSeverityLevel.Medium:
                                b = c.MediumActiveBrush;
                                break;
                            case AlarmSeverityLevel.High:
                                b = c.HighActiveBrush;
                                break;
                        }
                    }
                }
                else
                {
                    switch (l)
                    {
                        case AlarmSeverityLevel.Low:
                            b = c.LowInactiveBrush;
                            break;
                        case AlarmSeverityLevel.Medium:
                            b = c.MediumInactiveBrush;
                            break;
                        case AlarmSeverityLevel.High:
                            b = c.HighInactiveBrush;
                            break;
                    }
                }
            }
            // White is used when the value is not a status, the parameter is not the alarm
            // control, no case matched, or the chosen brush property on the control is itself
            // null.
            if(b == null)
                {
                    b = new SolidColorBrush(Colors.White);
            }
            return b;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class BoolToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                double left = 0;
                double top = 0;
                double right = 0;
                double bottom = 0;
                if ((bool)value)
                {
                    if(parameter is string)
                    {
                        // The parameter is split on commas and spaces with empty entries dropped,
                        // so "2, 4, 2, 4" yields four entries.
                        string[] s = ((string)parameter).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        // A single entry sets all four sides, so "5" gives Thickness(5,5,5,5). Any
                        // count other than one or four leaves every side at zero.
                        if(s.Length == 1)
                        {
                            // double.Parse uses the current culture and throws on text that is not
                            // a number.
                            double d = double.Parse(s[0]);
                            left = d;
                            top = d;
                            right = d;
                            bottom = d;
                        }
                        else if(s.Length == 4)
                        {
                            left = double.Parse(s[0]);
                            top = double.Parse(s[1]);
                            right = double.Parse(s[2]);
                            bottom = double.Parse(s[3]);
                        }
                    }
                    
                }
                // A false value, or a true value whose parameter is not a string, yields a zero
                // margin.
                return new Thickness(left, top, right, bottom);
            }
            // A value that is not a bool, including null, also gives a zero margin.
            return new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
