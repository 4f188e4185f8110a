using System;
using System.Windows.Forms;
using System.Windows.Threading;
using Valrotia;
using Abt.Controls.SciChart;
using Abt.Controls.SciChart.ChartModifiers;
using Abt.Controls.SciChart.Visuals.Axes;
using Abt.Controls.SciChart.Visuals.RenderableSeries;
using Abt.Controls.SciChart.Model.DataSeries;

namespace Plugin_QuickTrend
{
	/// <summary>
	/// Custom date-time label provider allows millisecond precision, which gets rid of any quantization
	/// errors when the chart has boundary points calculated from double values.
	/// </summary>
	public class MillisecondLabelFormatter : DateTimeLabelProvider
	{
		public MillisecondLabelFormatter() {
		}
		public override string FormatLabel(IComparable dataValue) {
			string lebel = "";
			DateTime t = DateTime.MinValue;
			if (dataValue is double) {
				// The double is read as a tick count and shifted by 200 ticks (20 µs) before
				// Convert.ToInt64 rounds it to a whole tick.
				double add = ((double)dataValue) + 200;
				t = new DateTime(Convert.ToInt64(add));
			} else if (dataValue is DateTime) {
                t = (DateTime)dataValue;
			}
			// DateTime.MinValue marks a value that was neither a double nor a DateTime; such
			// values fall back to their own ToString.
			if (t != DateTime.MinValue) {
				// Specifically format label in local timezone
				t = t.ToLocalTime();

				// These casts assume a DateTime axis; any other MajorDelta or range type throws
				// InvalidCastException.
				TimeSpan majorDelta = (TimeSpan)this.ParentAxis.MajorDelta;

				DateTime dataMin = ((DateTime)this.ParentAxis.VisibleRange.Min).ToLocalTime();
				DateTime dataMax = ((DateTime)this.ParentAxis.VisibleRange.Max).ToLocalTime();
				DateTime now = DateTime.Now;

				// Create formatting string.  Omit parts of date / time labels when they are the same
				// as the current date / time.
				bool showYear = ((dataMin.Year != dataMax.Year) || (dataMin.Year != now.Year));
				bool showDay = (showYear || (dataMin.DayOfYear != dataMax.DayOfYear) || (dataMin.DayOfYear != now.DayOfYear));
				// Time of day is shown unless the step is whole days, e.g. 1 day 6 h gives Hours =
				// 6 and shows it, while exactly 2 days hides it.
				bool showHour = ((majorDelta.TotalDays < 1.0) || (majorDelta.Hours != 0));
				bool showMinute = (showHour);
				bool showSecond = (showMinute);
				// Only the millisecond part of the step counts: 500 ms gives ".f", 250 ms ".ff",
				// 125 ms ".fff", and a whole-second step adds nothing.
				string decimalFormat = (majorDelta.Milliseconds == 0) ? "" : ((majorDelta.Milliseconds % 100 == 0) ? ".f" : ((majorDelta.Milliseconds % 10 == 0) ? ".ff" : ".fff"));
				// For example, a range within today with a 1 h step gives "HH:mm:ss", and a range
				// in another year gives "yyyy-MMM-dd HH:mm:ss".
				string dateTimeFormat = (showYear ? "yyyy-" : "") + (showDay ? "MMM-" : "") + (showDay ? "dd" : "") + (showHour ? (showDay ? " " : "") + "HH:" : "") + (showMinute ? "mm:" : "") + (showSecond ? "ss" : "") + decimalFormat;
				lebel = t.ToString(dateTimeFormat);
			} else {
				lebel = dataValue.ToString();
			}
			return lebel;
		}

		public override string FormatCursorLabel(IComparable dataValue) {
			return FormatLabel(dataValue);
		}
	}

	/// <summary>
	/// Editor for QuickTrend plugin.
	/// </summary>
	public partial class QuickTrendConfigPanel : UserControl
	{
		public DataHubQuickTrend m_Plugin;

        public QuickTrendConfigPanel() {
			InitializeComponent();
        }

		private void BOpenQuickTrend_Click(object sender, EventArgs e) {
			m_Plugin.StartPlotting();
		}

        private void BOpenScichart_Click(object sender, EventArgs e) {
			m_Plugin.StartScichartPlotting();
        }
	}
}
