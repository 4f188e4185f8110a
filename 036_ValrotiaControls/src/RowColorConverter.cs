/*
 * Chooses a row brush for an alarm condition from brushes held by the DataHubAlarmControl passed
 * as the converter parameter. The control's MapSeverityLevel turns the condition's severity into
 * Low, Medium or High. The condition state then picks the inactive, acknowledged or active brush
 * of that grade, and white is the fallback.
 */
using System;
using System.Windows.Media;

namespace Valrotia.Controls
{
    public class RowColorConverter : System.Windows.Data.IValueConverter
    {


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Valrotia.DataHubAPI.AEConditionStatus item = value as Valrotia.DataHubAPI.AEConditionStatus;
            // When value is a condition, the parameter must be the control, because the next line
            // calls MapSeverityLevel on it unchecked and throws NullReferenceException otherwise.
            Controls.DataHubAlarmControl mainWindow = parameter as Controls.DataHubAlarmControl;

            Brush brush = null;

            // For a null item the severity defaults to Low, but no brush is taken for it.
            var severity = item != null ? mainWindow.MapSeverityLevel(item.Severity) : default(Controls.AlarmSeverityLevel);

            if (item != null)
            {
                // Inactive is tested first, so an inactive condition gets the inactive brush even
                // if it is also Acknowledged.
                if (item.State.HasFlag(Valrotia.DataHubAPI.AEConditionState.Active)==false)
                {
                    switch (severity)
                    {
                        case Controls.AlarmSeverityLevel.Low:
                            brush = mainWindow.LowInactiveBrush;
                            break;
                        case Controls.AlarmSeverityLevel.Medium:
                            brush = mainWindow.MediumInactiveBrush;
                            break;
                        case Controls.AlarmSeverityLevel.High:
                            brush = mainWindow.HighInactiveBrush;
                            break;
                    }
                }
                else if(item.State.HasFlag(Valrotia.DataHubAPI.AEConditionState.Acknowledged)==true)
                {
                    switch (severity)
                    {
                        case Controls.AlarmSeverityLevel.Low:
                            brush = mainWindow.LowAckedBrush;
                            break;
                        case Controls.AlarmSeverityLevel.Medium:
                            brush = mainWindow.MediumAckedBrush;
                            break;
                        case Controls.AlarmSeverityLevel.High:
                            brush = mainWindow.HighAckedBrush;
                            break;
                    }
                }
                else
                {
                    switch (severity)
                    {
                        case Controls.AlarmSeverityLevel.Low:
                            brush = mainWindow.LowActiveBrush;
                            break;
                        case Controls.AlarmSeverityLevel.Medium:
                            brush = mainWindow.MediumActiveBrush;
                            break;
                        case Controls.AlarmSeverityLevel.High:
                            brush = mainWindow.HighActiveBrush;
                            break;
                    }
                }
            }
            // White covers a null or non-condition value, a severity outside the three cases, and
            // a brush property left null on the control.
            if(brush==null)
            {
                brush = new SolidColorBrush(System.Windows.Media.Colors.White);
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
