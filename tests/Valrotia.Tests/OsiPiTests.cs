using System;
using System.Globalization;
using System.Linq;
using Plugin_OsiPi;
using Plugin_OsiPi.Historian;
using Valrotia.Historian;
using Xunit;

namespace Valrotia.Tests
{
    public class OsiPiTests : IDisposable
    {
        readonly GeneralHistorianTests historians = new GeneralHistorianTests();

        public void Dispose()
        {
            historians.Dispose();
        }

        internal static readonly DateTime T0 = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);

        internal static string Unix(DateTime time)
        {
            return (time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Values of a point at T0 + the given seconds.</summary>
        internal static PointVQT[] Values(string name, params double[] secondsAndValues)
        {
            return Enumerable.Range(0, secondsAndValues.Length / 2).Select(i => new PointVQT(name, secondsAndValues[2 * i + 1], PointQuality.Good, T0.AddSeconds(secondsAndValues[2 * i]).ToOADate())).ToArray();
        }

        /// <summary>
        /// The historian of a PI connection (historizing DataHub:pi1, a real-valued point) built on
        /// its thread once the thread has stopped at the licence gate.
        /// </summary>
        PiHistorian Historian(string address)
        {
            historians.host.Write(null, "DataHub:pi1", 10.0, PointQuality.Good, T0.ToOADate());
            historians.Start(() => {
                PiConnectionConfig pi = GeneralHistorianTests.Connection<PiConnectionConfig>("pi", "Address", address, "DataServer", "PISRV", "Username", "ops", "Password", "pw1");
                pi.Settings.Points.Add("DataHub:pi1");
                return new HistorianConnection[] { pi };
            }, typeof(PiMainThread));
            HistorianThread thread = historians.Refused("pi", "PI");
            return (PiHistorian)Valrotia.Historian.Historian.Create(thread, typeof(PiHistorian), thread.HistorianConnection.Settings);
        }

        static double[] Numbers(HistoryBuffer buffer)
        {
            return buffer.Values.Select(v => v.Value).ToArray();
        }

        [Fact]
        public void PiConnectionStopsWithoutItsLicenceAndItsHistorianCreatesPointsWritesAndAnswersQueries()
        {
            using (PiWebApiPeer pi = new PiWebApiPeer())
            {
                PiHistorian historian = Historian(pi.Url);
                Assert.True(historian.Write(Values("DataHub:pi1", 0, 10, 10, 20, 20, 40)).Result);
                Assert.Equal("Float64", (string)pi.Points["DataHub:pi1"]["PointType"]);
                Assert.Equal(3, pi.Values["P1"].Count);
                Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("ops:pw1")), pi.Authorization);

                string start = Unix(T0);
                Assert.Equal(new double[] { 10, 20, 40 }, Numbers(historian.Query(new[] { "DataHub:pi1", "NoInterpolator", start, "30", "0" })));
                Assert.Equal(new double[] { 10, 15, 20, 30, 40 }, Numbers(historian.Query(new[] { "DataHub:pi1", "PeriodicInterpolator", start, "20", "5" })));
                Assert.Equal(new double[] { 10, 20 }, Numbers(historian.Query(new[] { "DataHub:pi1", "StatisticalInterpolator", start, "20", "10", "Maximum" })));
                Assert.Equal(20.0, historian.QueryValue("DataHub:pi1", T0.AddSeconds(15)).Value);
                Assert.Equal(3, historian.QueryLength("DataHub:pi1", T0, T0.AddSeconds(30)));
                Assert.Equal(new[] { T0, T0.AddSeconds(20) }, historian.QuerySpan("DataHub:pi1").Values.Select(v => v.DateTime));
            }
        }

        [Fact]
        public void PiQueryArgumentsTranslateIntoTheWebApiCalls()
        {
            using (PiWebApiPeer pi = new PiWebApiPeer())
            {
                PiHistorian historian = Historian(pi.Url);
                historian.Write(Values("DataHub:pi1", 0, 10)).Wait();
                string start = Unix(T0);
                Func<string[], string> call = args => {
                    pi.Requests.Clear();
                    historian.Query(new[] { "DataHub:pi1" }.Concat(args).ToArray());
                    return pi.Requests.Single();
                };
                string summary = call(new[] { "StatisticalInterpolator", start, "20", "10", "MinMax" });
                Assert.Equal("GET streams/P1/summary ?calculationBasis=EventWeightedIncludeBothEnds&endTime=2024-05-01T10:00:20.0000000Z&sampleType=Interval" +
                    "&startTime=2024-05-01T10:00:00.0000000Z&summaryDuration=10s&summaryType=Minimum&summaryType=Maximum&timeZone=UTC", summary);
                Assert.Contains("summaryType=StdDev&", call(new[] { "StatisticalInterpolator", start, "20", "10", "StDev" }));
                Assert.Contains("summaryType=Average&", call(new[] { "StatisticalInterpolator", start, "20", "10", "Median" }));
                Assert.Contains(historians.host.Messages.ToArray(), m => m.Contains("Requested aggregation not supported: Median. Using Average instead."));
                Assert.Contains("GET streams/P1/interpolated ?endTime=2024-05-01T10:00:20.0000000Z&interval=5000ms&startTime=2024-05-01T10:00:00.0000000Z", call(new[] { "PeriodicInterpolator", start, "20", "5" }));
                Assert.StartsWith("GET streams/P1/recorded ?boundaryType=Outside&", call(new[] { "NoInterpolator", start, "20", "1" }));
                Assert.StartsWith("GET streams/P1/recorded ?boundaryType=Inside&", call(new[] { "Raw", start, "20" }));
                string untilNow = call(new[] { "NoInterpolator", start, "-1", "0" });
                Assert.Contains("endTime=" + DateTime.UtcNow.ToString("yyyy-MM-dd"), untilNow);
            }
        }

        [Fact]
        public void PiHistorianAtAnAddressWithoutServerLogsItsFailureAndWritesNothing()
        {
            PiHistorian historian = Historian("http://127.0.0.1:1/piwebapi");
            Assert.False(historian.Write(Values("DataHub:pi1", 0, 10)).Result);
            Assert.Null(historian.Query(new[] { "DataHub:pi1", "NoInterpolator", Unix(T0), "30", "0" }));
            string[] messages = historians.host.Messages.ToArray();
            Assert.Contains(messages, m => m.Contains("Failed to initialize connection: "));
            Assert.Contains(messages, m => m.Contains("Could not write to server: "));
        }
    }
}
