/*
 * Drives the chart's time navigation: reading a span typed in the text box with a unit from the
 * combo box, choosing X-axis tick spacing and label formats, scrolling the visible window and
 * queuing history requests for trend pens. A span the user enters is scaled to seconds and stored
 * in XAxisSecondsEffective, while ResetTimeSpanInfo goes the other way and rewrites the text box
 * and unit list from XSpan. Scrolling always moves every pen in AllTrendPens and then XRange.
 * Times are converted from local DateTime to UTC OLE Automation dates and then shifted by OffsetX
 * onto the chart's relative axis.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Controls
{
    public partial class TrendChart : Control, IControlSizing, IHostAware, IDisposable, IControlInitialization
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLabelVisibilities()
        {
            // Each updater is passed null.
            UpdateXAxisLabelVisibility(null);
            UpdateYAxisLabelVisibility(null);
            UpdateTitleVisibility(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CBTimeSpanUnits_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reacts only when an item was added, so a change that just clears the selection is
            // ignored. ResetTimeSpanInfo assigns SelectedItem, so a unit change it makes also
            // arrives here.
            if (e.AddedItems.Count > 0)
            {
                UserSelectedTimeRange();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TBTimeSpan_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Marking the key handled stops Enter from routing further once the span is
                // committed.
                e.Handled = true;
                UserSelectedTimeRange();
            }
        }

        /// <summary>
        /// Converts the typed span to seconds using the selected unit, caps it at XAxisMaxSeconds
        /// when that limit is positive, and stores it. Text that does not parse as a double is
        /// ignored and nothing changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserSelectedTimeRange()
        {
            var factor = 1.0;
            var timeUnits = "secs";
            // Without the combo box the entry is read as seconds; an unrecognised unit string also
            // leaves the factor at 1.
            if (CBTimeSpanUnits != null)
            {
                timeUnits = (string) CBTimeSpanUnits.SelectedItem;
            }

            if (timeUnits == "secs")
            {
                factor = 1.0;
            }
            else if (timeUnits == "mins")
            {
                factor = 60.0;
            }
            else if (timeUnits == "hours")
            {
                factor = 3600.0;
            }
            else if (timeUnits == "days")
            {
                factor = SECS_PER_DAY;
            }

            double num;
            if (double.TryParse(TBTimeSpan.Text, out num))
            {
                num *= factor;
                // For example, "2" with "hours" gives 7200; with XAxisMaxSeconds at 3600 that
                // becomes 3600, while a limit of zero or below means no cap.
                if (num > XAxisMaxSeconds && XAxisMaxSeconds > 0.0)
                {
                    num = XAxisMaxSeconds;
                }

                // When the value matches the current effective span, the text box and unit list
                // are rewritten from XSpan, so the typed entry is replaced by the normalised form.
                if (num == XAxisSecondsEffective)
                {
                    ResetTimeSpanInfo();
                }

                XAxisSecondsEffective = num;
                // XRange is assigned again with the same coordinates after the span is stored, so
                // whatever reacts to that assignment sees the new XAxisSecondsEffective.
                XRange = new Point(XRange.X, XRange.Y);
            }
        }

        /// <summary>
        /// Picks the largest unit (days, hours, minutes, seconds) of which the span holds at least
        /// one whole unit. It then walks that unit's step table from coarse to fine, keeping the
        /// last step that still gives at most maxTicks whole steps. The major and minor step tables
        /// are paired by index, and every result is stored in seconds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RecomputeXAxisTicks()
        {
            var maxTicks = 4.0;
            var format = "HH:mm:ss";
            var shortSteps = new double[11]
            {
                30.0,
                15.0,
                10.0,
                5.0,
                2.0,
                1.0,
                0.5,
                0.25,
                1.0/6.0,
                1.0/12.0,
                1.0/30.0
            };
            var shortMinorSteps = new double[11]
            {
                5.0,
                5.0,
                2.0,
                1.0,
                0.5,
                1.0/6.0,
                1.0/12.0,
                1.0/12.0,
                1.0/30.0,
                1.0/60.0,
                1.0/60.0
            };
            var hourSteps = new double[11]
            {
                24.0,
                12.0,
                6.0,
                4.0,
                2.0,
                1.0,
                0.5,
                0.25,
                1.0/6.0,
                1.0/12.0,
                1.0/30.0
            };
            var hourMinorSteps = new double[11]
            {
                1.0,
                1.0,
                0.5,
                0.5,
                0.25,
                0.25,
                1.0/12.0,
                1.0/12.0,
                1.0/30.0,
                1.0/60.0,
                1.0/60.0
            };
            var daySteps = new double[13]
            {
                365.0,
                180.0,
                90.0,
                30.0,
                10.0,
                5.0,
                2.0,
                1.0,
                0.5,
                0.25,
                1.0/6.0,
                1.0/12.0,
                1.0/24.0
            };
            var dayMinorSteps = new double[13]
            {
                60.0,
                30.0,
                30.0,
                10.0,
                2.0,
                1.0,
                0.5,
                0.25,
                1.0/12.0,
                1.0/12.0,
                1.0/24.0,
                1.0/48.0,
                1.0/96.0
            };

            // XAxisSecondsEffective is in seconds, unlike XSpan, which ResetTimeSpanInfo treats as
            // days.
            var seconds = XAxisSecondsEffective;
            var minutes = seconds / 60.0;
            var hours = seconds / 3600.0;
            var days = seconds / SECS_PER_DAY;
            double scale;
            double majorTick;
            double minorTick;

            if (Math.Floor(days) > 0.0)
            {
                scale = SECS_PER_DAY;
                format = "yyyy-MM-dd\nHH:mm";
                majorTick = daySteps[0] * scale;
                minorTick = dayMinorSteps[0] * scale;
                // For 5 days the steps 365 through 10 give 0 ticks, 5 gives 1 and 2 gives 2, but 1
                // gives 5 and stops the loop. That leaves a major tick of 2 days and a minor tick
                // of half a day. If even 365 gives more than 4, the first entry stays.
                for (var index = 0; index < daySteps.Length; index++)
                {
                    if (!(Math.Floor(days / daySteps[index]) <= maxTicks))
                        break;
                    minorTick = dayMinorSteps[index] * scale;
                    majorTick = daySteps[index] * scale;
                }
            }
            else if (Math.Floor(hours) > 0.0)
            {
                scale = 3600.0;
                format = "MM/dd HH:mm";
                majorTick = hourSteps[0] * scale;
                minorTick = hourMinorSteps[0] * scale;
                // For 3 hours the steps 24 through 2 give at most 1 tick and 1 gives 3, but 0.5
                // gives 6. That leaves a 3600 s major tick and a 900 s minor tick.
                for (var index = 0; index < hourSteps.Length; index++)
                {
                    if (!(Math.Floor(hours / hourSteps[index]) <= maxTicks))
                        break;
                    minorTick = hourMinorSteps[index] * scale;
                    majorTick = hourSteps[index] * scale;
                }
            }
            else if (Math.Floor(minutes) > 0.0)
            {
                scale = 60.0;
                format = "HH:mm:ss";
                majorTick = shortSteps[0] * scale;
                minorTick = shortMinorSteps[0] * scale;
                // For 10 minutes the steps 30 and 15 give 0, 10 gives 1 and 5 gives 2, while 2
                // gives 5. That leaves a 300 s major tick and a 60 s minor tick.
                for (var index = 0; index < shortSteps.Length; index++)
                {
                    if (!(Math.Floor(minutes / shortSteps[index]) <= maxTicks))
                        break;
                    minorTick = shortMinorSteps[index] * scale;
                    majorTick = shortSteps[index] * scale;
                }
            }
            else
            {
                scale = 1.0;
                format = "HH:mm:ss";
                majorTick = shortSteps[0] * scale;
                minorTick = shortMinorSteps[0] * scale;
                // Spans under a minute use the same table in seconds: 20 s ends at a 5 s major
                // tick and a 1 s minor tick. A zero span passes every step and ends at 1/30 s.
                for (var index = 0; index < shortSteps.Length; index++)
                {
                    if (!(Math.Floor(seconds / shortSteps[index]) <= maxTicks))
                        break;
                    minorTick = shortMinorSteps[index] * scale;
                    majorTick = shortSteps[index] * scale;
                }
                // Sub-second major ticks switch to a format that shows hundredths. For example, a
                // 1 s span ends at a 0.25 s major tick.
                if (majorTick < 1.0)
                {
                    format = "mm:ss.ff";
                }
            }

            MajorTickSeconds = majorTick;
            MinorTickSeconds = minorTick;
            AxisLabelFormatX = format;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void bScrollForward_Click(object sender, RoutedEventArgs e)
        {
            // Pages forward by exactly one visible span, so the new start is the old end.
            MoveTimeStartTo(XRange.X + XSpan);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void bScrollBackward_Click(object sender, RoutedEventArgs e)
        {
            MoveTimeStartTo(XRange.X - XSpan);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void bShowTimePicker_Click(object sender, RoutedEventArgs e)
        {
            ShowTimeSpanPicker = !ShowTimeSpanPicker;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void bScrollEnd_Click(object sender, RoutedEventArgs e)
        {
            // Returns every pen to its unscrolled state and clears IsScrolled.
            ResetScroll();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimePicker_ValueChanged(object sender, RoutedPropertyChangedEventArgs<DateTime?> e)
        {
            TimeSelectionChanged();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            TimeSelectionChanged();
        }

        /// <summary>
        /// Moves the window start to the picked local date and time. It runs only when both pickers
        /// exist and both hold a value, so a half-filled selection does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimeSelectionChanged()
        {
            if (DatePicker == null || TimePicker == null)
                return;
            var selectedDate = DatePicker.SelectedDate;
            if (!selectedDate.HasValue || !TimePicker.Value.HasValue)
                return;
            var date = selectedDate.Value.Date;
            var timeOnly = TimePicker.Value.Value;
            // Only the date part comes from DatePicker and only the time of day from TimePicker.
            // The combined value is marked Local so the UTC conversion applies the local offset.
            var dateTime = new DateTime(date.Year, date.Month, date.Day, timeOnly.Hour, timeOnly.Minute,
                timeOnly.Second, timeOnly.Millisecond, DateTimeKind.Local);
            MoveTimeStartTo(dateTime);
        }

        /// <summary>
        /// GetUTCTime and GetRelativeTime(double) are inverses that differ only by OffsetX:
        /// relative equals UTC plus OffsetX.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetUTCTime(double reltime)
        {
            return reltime - OffsetX;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetRelativeTime(double utc)
        {
            return utc + OffsetX;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private double GetRelativeTime(DateTime localtime)
        {
            // The UTC time is expressed as an OLE Automation date, a count of days, before OffsetX
            // is added.
            return localtime.ToUniversalTime().ToOADate() + OffsetX;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveTimeStartTo(DateTime localdate)
        {
            MoveTimeStartTo(GetRelativeTime(localdate));
        }

        /// <summary>
        /// Keeps the current XSpan and slides the window so it starts at relstart. Every pen is
        /// scrolled to the new end before XRange is replaced and IsScrolled is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MoveTimeStartTo(double relstart)
        {
            var newstart = relstart + XSpan;

            foreach (TrendPen allTrendPen in AllTrendPens)
            {
                allTrendPen.ScrollEndTo(newstart);
            }

            IsScrolled = true;
            XRange = new Point(relstart, newstart);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetScroll()
        {
            IsScrolled = false;
            foreach (TrendPen allTrendPen in AllTrendPens)
            {
                allTrendPen.ResetScroll();
            }
        }

        /// <summary>
        /// Sizes every pen's MaxSpan to the visible span and asks pens that have a PointName for
        /// history ending at XRange.Y. It then refreshes the span text box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetTrendLineBufferSize()
        {
            var num = XSpan;
            foreach (TrendPen trendPen in AllTrendPens)
            {
                trendPen.MaxSpan = num*1.0;
                if (trendPen.PointName != null)
                {
                    trendPen.RequestHistory(XRange.Y);
                }
            }
            ResetTimeSpanInfo();
        }

        /// <summary>
        /// Accepts values whose fractional part lies within 0.01 of a whole number, e.g. 3.005 or
        /// 2.995.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsClose(double value)
        {
            return (value % 1.0 < 0.01) || ((value % 1.0) > 0.99);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CloseEnough(double value)
        {
            // Scaling by 4 accepts quarter units: 1.5 gives 6.0 and passes, 1.6667 gives 6.667 and
            // fails.
            return IsClose(value*4.0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CloseEnough(double value, double target)
        {
            value -= target;
            return Math.Abs(value) < 0.01;
        }

        /// <summary>
        /// Shows XSpan, taken as days, in the largest unit that stays readable. It moves up to
        /// minutes only above 60 seconds, to hours only above 60 minutes, and to days only above 24
        /// hours. Each step also needs the new value to be close to a quarter unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetTimeSpanInfo()
        {
            var span = XSpan;
            double timeval;
            var timeUnits = "secs";
            var timespanseconds = span*SECS_PER_DAY;
            var timespandays = timespanseconds/SECS_PER_DAY;
            var timespanhrs = timespanseconds/3600.0;
            var timespanminutes = timespanseconds/60.0;
            timeval = timespanseconds;
            // For a span of 0.125 days: 10800 s leads to 180 mins, which leads to 3 hours, and 3
            // is not above 24, so it shows "3 hours". For 100 s, 1.667 mins is not near a quarter,
            // so it stays "100 secs".
            if (timeval > 60.0)
            {
                if (CloseEnough(timespanminutes))
                {
                    timeval = timespanminutes;
                    timeUnits = "mins";
                    if (timeval > 60.0)
                    {
                        if (CloseEnough(timespanhrs))
                        {
                            timeUnits = "hours";
                            timeval = timespanhrs;
                            if (timespanhrs > 24.0)
                            {
                                if (CloseEnough(timespandays))
                                {
                                    timeUnits = "days";
                                    timeval = timespandays;
                                }
                            }
                        }
                    }
                }
            }
            if (TBTimeSpan != null)
            {
                // The "#.##" format rounds to at most two decimals, so 1.5 mins shows as "1.5".
                TBTimeSpan.Text = timeval.ToString("#.##");
            }
            if (CBTimeSpanUnits != null)
            {
                CBTimeSpanUnits.SelectedItem = timeUnits;
            }
        }

        /// <summary>
        /// Queues a history request on StaticDispatcher with BeginInvoke instead of running it in
        /// the caller. A positive-infinity end time means no end was given, so the two-argument
        /// overload works out the end from the pen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeferredRequestHistory(TrendPen pen, string pointname, double relativeEndTime)
        {
            if (double.IsPositiveInfinity(relativeEndTime))
            {
                StaticDispatcher.BeginInvoke(new Action(() => RequestHistory(pen, pointname)));
            }
            else
            {
                StaticDispatcher.BeginInvoke(new Action(() => RequestHistory(pen, pointname, relativeEndTime)));
            }
        }

        /// <summary>
        /// Uses the pen's pending end unless it is NaN or behind MaxX, in which case MaxX is used.
        /// If that is also NaN, no request is made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RequestHistory(TrendPen pen, string pointname)
        {
            var relativeEndTime = pen.MaxPendingX;
            if (double.IsNaN(relativeEndTime) || relativeEndTime < pen.MaxX)
            {
                relativeEndTime = pen.MaxX;
            }

            if (!double.IsNaN(relativeEndTime))
            {
                RequestHistory(pen, pointname, relativeEndTime);
            }
        }
    }
}
