using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElleLix.Server;
using Newtonsoft.Json.Linq;
using Plugin_WWHistorian;
using Valrotia.Historian;
using Xunit;

namespace Valrotia.Tests
{
    public class WWHistorianTests : IDisposable
    {
        readonly GeneralHistorianTests historians = new GeneralHistorianTests();

        public void Dispose()
        {
            historians.Dispose();
        }

        /// <summary>
        /// The historian of the connection built on its thread once the thread has stopped at the
        /// licence gate, after its connection thread has reported its first status.
        /// </summary>
        T Historian<T>(Func<HistorianConnection> connection, string status) where T : WWHistorian
        {
            historians.Start(() => new[] { connection() }, typeof(WWHistorianMain));
            HistorianThread thread = historians.Refused(Plugin_GeneralHistorian.GeneralHistorianMain.Current.Config.Connections[0].Label, "AHI");
            T historian = (T)Valrotia.Historian.Historian.Create(thread, typeof(T), thread.HistorianConnection.Settings);
            Assert.True(Wait.Until(() => historians.host.Messages.ToArray().Any(m => m.Contains(status))));
            return historian;
        }

        static double[] Numbers(HistoryBuffer buffer)
        {
            return buffer.Values.Select(v => v.Value).ToArray();
        }

        [Fact]
        public void WonderwareConnectionStopsWithoutItsLicenceAndItsHistorianStoresValuesKeepsThemWhileTheServerIsDownAndAnswersQueries()
        {
            using (HistorianServer server = HistorianServer.Start("127.0.0.1", 32101))
            {
                WWHistorian historian = Historian<WWHistorian>(() => GeneralHistorianTests.Connection<WWHistorianConnectionConfig>("ww", "Address", "127.0.0.1", "Port", "32101"),
                    "Connection to server changed to: True");
                string[] raw = { "DataHub:ww1", "NoInterpolator", OsiPiTests.Unix(OsiPiTests.T0), "30", "0" };
                Assert.True(historian.Write(OsiPiTests.Values("DataHub:ww1", 0, 10)).Result);
                Assert.True(Wait.Until(() => historian.Query(raw)?.Count == 1));

                server.IsRunning = false;
                Assert.True(historian.Write(OsiPiTests.Values("DataHub:ww1", 10, 20, 20, 40)).Result);
                Assert.Null(historian.Query(raw));
                server.IsRunning = true;
                Assert.True(Wait.Until(() => historian.Query(raw)?.Count == 3));
                Assert.Equal(new double[] { 10, 20, 40 }, Numbers(historian.Query(raw)));
                Assert.Equal(new double[] { 10, 15, 20, 30, 40 }, Numbers(historian.Query(new[] { "DataHub:ww1", "PeriodicInterpolator", raw[2], "20", "5" })));
                Assert.Equal(3, historian.QueryLength("DataHub:ww1", OsiPiTests.T0, OsiPiTests.T0.AddMinutes(1)));
                Assert.Contains(historians.host.Messages.ToArray(), m => m.Contains("Start query failed: "));
            }
        }

        [Fact]
        public void InsightHistorianPostsValuesToTheServiceWithItsKeyAndReadsThemBackWithItsApiKey()
        {
            List<JObject> rows = new List<JObject>();
            List<string> requests = new List<string>();
            using (LocalHttpServer insight = new LocalHttpServer(r => {
                // A service slower than the store's forward interval: values still being posted are not posted again.
                if (r.HttpMethod == "POST")
                    System.Threading.Thread.Sleep(500);
                lock (rows)
                {
                    requests.Add(r.HttpMethod + " " + r.Headers["Authorization"] + " " + Uri.UnescapeDataString(r.Url.PathAndQuery));
                    if (r.HttpMethod == "POST")
                        rows.AddRange(JObject.Parse(new StreamReader(r.InputStream).ReadToEnd())["value"].Cast<JObject>());
                    return new JObject { ["value"] = new JArray(rows.Select(v => new JObject { ["FQN"] = "DS." + v["TagName"], ["DateTime"] = v["DateTime"], ["Value"] = v["Value"], ["OpcQuality"] = v["OpcQuality"] })) }.ToString();
                }
            }))
            {
                MelnovoInsightHistorian historian = Historian<MelnovoInsightHistorian>(() => GeneralHistorianTests.Connection<MelnovoInsightConnectionConfig>("ins",
                    "ConnectionKey", "key1", "MelnovoInsightApiKey", "api1", "MelnovoInsightDataSource", "DS", "MelnovoInsightBaseUrl", insight.Url),
                    "Connection to store and forward changed to: True");
                Assert.True(historian.Write(OsiPiTests.Values("DataHub:ins1", 0, 10, 10, 20)).Result);
                Assert.True(Wait.Until(() => { lock (rows) return rows.Count == 2; }));
                Assert.Equal("POST key1 /apis/Historian/v2/ProcessValues", requests[0]);
                Assert.Equal("DataHub.ins1", (string)rows[1]["TagName"]);

                HistoryBuffer values = historian.Query(new[] { "DataHub:ins1", "NoInterpolator", OsiPiTests.Unix(OsiPiTests.T0), "30", "1" });
                Assert.Equal(new double[] { 10, 20 }, Numbers(values));
                Assert.Equal(OsiPiTests.T0.AddSeconds(10), values.Values[1].DateTime);
                Assert.Equal("GET api1 /apis/Historian/v2/ProcessValues?$filter=FQN eq 'DS.DataHub.ins1' and DateTime ge 2024-05-01T10:00:00.0000000Z" +
                    " and DateTime le 2024-05-01T10:00:30.0000000Z&RetrievalMode=BestFit&Resolution=15", requests.Last());
            }
        }

        [Fact]
        public void WonderwareHistorianAtABadServerAddressReportsTheFailedOpenAndTakesNoValues()
        {
            WWHistorian historian = Historian<WWHistorian>(() => GeneralHistorianTests.Connection<WWHistorianConnectionConfig>("bad", "Address", "no such host"),
                "Could not open historian: 2: Invalid server address: no such host:32568");
            Assert.False(historian.Write(OsiPiTests.Values("DataHub:ww1", 0, 10)).Result);
            Assert.False(historian.CreateDatabase("history", TimeSpan.Zero).Result);
        }
    }
}
