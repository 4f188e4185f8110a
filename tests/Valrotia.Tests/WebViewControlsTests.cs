using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Xunit;
using Api = Valrotia.DataHubAPI;
using Rules = Valrotia.DataHubWebView.Controls.DHPBRules;

namespace Valrotia.Tests
{
    /// <summary>
    /// The WebView controls (004, 036) beneath their WPF layer: the program blocks' computation
    /// rules and the alarm table's view model.
    /// </summary>
    public class WebViewControlsTests
    {
        [Fact]
        public void CalculatorBlockComputesItsOutputs()
        {
            Rules.CalculatorOutputs o = Rules.Calculate(7, 2);
            Assert.Equal(new[] { 9, 5, 5, 14, 3.5, 1, 3, 49 }, new[] { o.Sum, o.Difference, o.AbsoluteDifference, o.Product, o.Quotient, o.Modulo, o.IntegerQuotient, o.Power });
            Assert.Equal(new[] { 2.0, 7 }, new[] { o.Minimum, o.Maximum });
            Assert.Equal(3, Rules.Calculate(8, 2).Log, 10);
            // The round's digit count is Input2 rounded to an integer and clamped to 0..15.
            Assert.Equal(3.142, Rules.Calculate(3.14159, 2.7).Round);
            Assert.Equal(3, Rules.Calculate(3.14159, -4).Round);

            // A zero divisor gives NaN quotients; a NaN input computes nothing.
            Rules.CalculatorOutputs byZero = Rules.Calculate(7, 0);
            Assert.True(double.IsNaN(byZero.Quotient) && double.IsNaN(byZero.IntegerQuotient));
            Assert.True(byZero.LogicalOr && byZero.LogicalXor && !byZero.LogicalAnd);
            Assert.Null(Rules.Calculate(double.NaN, 1));
        }

        [Fact]
        public void ComparatorCountsInputsWithinToleranceAsEqual()
        {
            bool eq, ne, gt, ge, lt, le;
            Rules.Compare(5.0, 5.0005, 0.001, out eq, out ne, out gt, out ge, out lt, out le);
            Assert.Equal(new[] { true, false, false, true, false, true }, new[] { eq, ne, gt, ge, lt, le });
            Rules.Compare(5.0, 5.002, 0.001, out eq, out ne, out gt, out ge, out lt, out le);
            Assert.Equal(new[] { false, true, false, false, true, true }, new[] { eq, ne, gt, ge, lt, le });
        }

        [Fact]
        public void PolynomialWritesItsExpressionAndValue()
        {
            string expression;
            double result;
            Assert.True(Rules.Polynomial(2, 0, 3, -1, 0, 0, 0, out expression, out result));
            Assert.Equal("-x²+3x", expression);
            Assert.Equal(2, result);
            Assert.True(Rules.Polynomial(1, 1, 0, 0, 0, 0, 2, out expression, out result));
            Assert.Equal("2x^5+1", expression);
            Assert.Equal(3, result);

            Assert.False(Rules.Polynomial(2, 0, double.NaN, 0, 0, 0, 0, out expression, out result));
            Assert.Equal("Invalid coefficient for order 1", expression);
        }

        [Fact]
        public void RangeMapperMapsClampsAndFloors()
        {
            Assert.Equal(2.5, Rules.MapRange(25, true, true, true, 0, 100, 0, 10, false));
            Assert.Equal(10, Rules.MapRange(150, true, true, true, 0, 100, 0, 10, false));
            Assert.Equal(15, Rules.MapRange(150, true, true, false, 0, 100, 0, 10, false));
            Assert.Equal(-3, Rules.MapRange(-23, true, false, false, 0, 100, 0, 10, true));
            // A zero-width input range gives the minimum output; a non-linear mapping gives NaN.
            Assert.Equal(4, Rules.MapRange(5, true, false, false, 5, 5, 4, 8, false));
            Assert.True(double.IsNaN(Rules.MapRange(5, false, true, true, 0, 100, 0, 10, false)));
        }

        static string Status(string source, string condition, int severity, string state, int needsAck, int seconds)
        {
            return string.Format("(status ((Plant Line1)) {0} {1} 4 0 0 Hi \"\" \"\" \"{1} on {0}\" {2} 0 0 192 {3} {4} 7 (0 {5}) (0 0) (0 0) (0 0) (0 0))",
                source, condition, severity, state, needsAck, seconds);
        }

        [Fact]
        public void AlarmTableSortsAndAcknowledgesThroughItsViewModel()
        {
            Api.DataHubAlarmModel model = new Api.DataHubAlarmModel("AE");
            Api.AlarmViewModel alarms = model.ViewModel;
            List<Api.AckRequestEventArgs> acks = new List<Api.AckRequestEventArgs>();
            model.AckRequested += (sender, e) => acks.Add(e);
            model.ProcessAlarmModelPoint(new Api.DataPoint("AE:Status.Tank1.HiAlarm") { Value = Status("Tank1", "HiAlarm", 900, "Enabled", 1, 10) });
            model.ProcessAlarmModelPoint(new Api.DataPoint("AE:Status.Pump2.LoAlarm") { Value = Status("Pump2", "LoAlarm", 300, "Enabled|Active", 1, 20) });
            model.ProcessAlarmModelPoint(new Api.DataPoint("AE:Status.Pump1.HiAlarm") { Value = Status("Pump1", "HiAlarm", 700, "Enabled|Active", 0, 30) });
            model.ProcessAlarmModelPoint(new Api.DataPoint("AE:Status.Pump3.HiAlarm") { Value = Status("Pump3", "HiAlarm", 800, "Enabled|Active", 1, 40) });
            Assert.Equal(4, alarms.ActiveConditions.Count);

            // The table's default sort: active before inactive and, among those, the ones that
            // need acknowledging first; then the higher severity, time, source and message.
            PagedCollectionView view = new PagedCollectionView(alarms.ActiveConditions);
            foreach (string name in new[] { "State", "Severity" })
                view.SortDescriptions.Add(new SortDescription(name, ListSortDirection.Descending));
            foreach (string name in new[] { "TimeEvent", "SourcePath", "Message" })
                view.SortDescriptions.Add(new SortDescription(name, ListSortDirection.Ascending));
            Assert.Equal(new[] { "Plant.Line1.Pump3", "Plant.Line1.Pump2", "Plant.Line1.Pump1", "Plant.Line1.Tank1" },
                view.Cast<Api.AEViewCondition>().Select(c => c.SourcePath).ToArray());
            Assert.Equal(800, view.Cast<Api.AEViewCondition>().First().Status.Severity);

            // Acknowledging all asks the hub to acknowledge each condition that needs it.
            alarms.AcknowledgeAll("op", "Acknowledge All");
            Assert.Equal(new[] { "AE:Ack.Plant.Line1.Tank1.HiAlarm", "AE:Ack.Plant.Line1.Pump2.LoAlarm", "AE:Ack.Plant.Line1.Pump3.HiAlarm" }, acks.Select(a => a.PointName).ToArray());
            Assert.Equal("(ack \"op\" \"Acknowledge All\" (0 0) 7)", acks[0].PointValue);

            // Once the hub reports a condition cleared and acknowledged, the table drops it.
            model.ProcessAlarmModelPoint(new Api.DataPoint("AE:Status.Tank1.HiAlarm") { Value = Status("Tank1", "HiAlarm", 900, "Enabled|Acked", 0, 40) });
            Assert.Equal(3, alarms.ActiveConditions.Count);
        }

        [Fact]
        public void CultureInvariantTextKeepsTheDotUnderAGermanCulture()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("2.5", Valrotia.DataHubWebView.Controls.Helpers.StringExtensions.ToStringCultureInvariant(2.5));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
