using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Valrotia.Tests
{
    /// <summary>
    /// A PI Web API stand-in on 127.0.0.1 (base URL Url + "piwebapi"): one data server PISRV whose
    /// points and recorded values are kept in memory; it answers the point lookups and creation,
    /// the stream set write, and the recorded, interpolated, summary (Count, Average, Minimum,
    /// Maximum), recorded-at-time and end reads of a stream. Requests lists each request's
    /// method, resource and query; Authorization holds the last request's credentials.
    /// </summary>
    public sealed class PiWebApiPeer : IDisposable
    {
        readonly LocalHttpServer server;
        public readonly Dictionary<string, JObject> Points = new Dictionary<string, JObject>();
        public readonly Dictionary<string, List<JObject>> Values = new Dictionary<string, List<JObject>>();
        public readonly List<string> Requests = new List<string>();
        public string Authorization;

        public PiWebApiPeer()
        {
            server = new LocalHttpServer(Respond);
        }

        public string Url
        {
            get { return server.Url + "piwebapi"; }
        }

        static DateTime Time(string text)
        {
            return text == "*" ? DateTime.UtcNow : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        }

        static TimeSpan Span(string text)
        {
            return text.EndsWith("ms") ? TimeSpan.FromMilliseconds(double.Parse(text.TrimEnd('m', 's'), CultureInfo.InvariantCulture))
                : TimeSpan.FromSeconds(double.Parse(text.TrimEnd('s'), CultureInfo.InvariantCulture));
        }

        static JObject Value(DateTime time, object value)
        {
            return new JObject { ["Timestamp"] = time.ToString("o"), ["Value"] = JToken.FromObject(value), ["Good"] = true };
        }

        /// <summary>The value at a time: the stored one at or before it, drawn straight towards the next.</summary>
        static JObject At(List<JObject> values, DateTime time)
        {
            JObject before = values.LastOrDefault(v => Time((string)v["Timestamp"]) <= time);
            JObject after = values.FirstOrDefault(v => Time((string)v["Timestamp"]) > time);
            if (before == null || after == null)
                return before == null ? null : Value(time, before["Value"]);
            DateTime t0 = Time((string)before["Timestamp"]), t1 = Time((string)after["Timestamp"]);
            double v0 = (double)before["Value"];
            return Value(time, v0 + ((double)after["Value"] - v0) * (time - t0).TotalMilliseconds / (t1 - t0).TotalMilliseconds);
        }

        static JToken Parse(string json)
        {
            return JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
        }

        static string Items(IEnumerable<JToken> items)
        {
            return new JObject { ["Items"] = new JArray(items) }.ToString();
        }

        string Respond(HttpListenerRequest request)
        {
            string resource = request.Url.AbsolutePath.Substring("/piwebapi/".Length);
            string body = new StreamReader(request.InputStream).ReadToEnd();
            var q = request.QueryString;
            string[] parts = resource.Split('/');
            lock (this)
            {
                Authorization = request.Headers["Authorization"];
                Requests.Add(request.HttpMethod + " " + resource + " " + Uri.UnescapeDataString(request.Url.Query));
                if (resource == "dataservers")
                    return Items(new[] { new JObject { ["WebId"] = "S1", ["Name"] = "PISRV" } });
                if (parts[0] == "dataservers" && request.HttpMethod == "GET")
                    return Items(Points.Values.Where(p => (string)p["Name"] == q["nameFilter"]));
                if (parts[0] == "dataservers")
                {
                    JObject point = (JObject)Parse(body);
                    point["WebId"] = "P" + (Points.Count + 1);
                    Points[(string)point["Name"]] = point;
                    Values[(string)point["WebId"]] = new List<JObject>();
                    return "";
                }
                if (parts[0] == "points")
                    return Points[q["path"].Substring(q["path"].LastIndexOf('\\') + 1)].ToString();
                if (resource == "streamsets/recorded")
                {
                    foreach (JObject stream in Parse(body))
                        Values[(string)stream["WebId"]].AddRange(stream["Items"].Cast<JObject>());
                    return Items(new JToken[0]);
                }
                List<JObject> values = Values[parts[1]].OrderBy(v => Time((string)v["Timestamp"])).ToList();
                DateTime start = Time(q["startTime"] ?? "*"), end = Time(q["endTime"] ?? "*");
                switch (parts[2])
                {
                    case "recorded":
                        return Items(values.Where(v => Time((string)v["Timestamp"]) >= start && Time((string)v["Timestamp"]) <= end));
                    case "interpolated":
                        TimeSpan interval = Span(q["interval"]);
                        return Items(Enumerable.Range(0, (int)((end - start).Ticks / interval.Ticks) + 1).Select(i => At(values, start + TimeSpan.FromTicks(interval.Ticks * i))).Where(v => v != null));
                    case "summary":
                        TimeSpan duration = q["summaryDuration"] == null ? end - start : Span(q["summaryDuration"]);
                        List<JObject> summaries = new List<JObject>();
                        for (DateTime from = start; from < end; from += duration)
                        {
                            double[] numbers = values.Where(v => Time((string)v["Timestamp"]) >= from && Time((string)v["Timestamp"]) < from + duration).Select(v => (double)v["Value"]).ToArray();
                            foreach (string type in q.GetValues("summaryType").Where(t => numbers.Length > 0))
                                summaries.Add(new JObject { ["Type"] = type, ["Value"] = Value(from, type == "Count" ? numbers.Length : type == "Minimum" ? numbers.Min() : type == "Maximum" ? numbers.Max() : numbers.Average()) });
                        }
                        return Items(summaries);
                    case "recordedattime":
                        return JsonConvert.SerializeObject(values.LastOrDefault(v => Time((string)v["Timestamp"]) <= Time(q["time"])));
                    default:
                        return JsonConvert.SerializeObject(values.LastOrDefault());
                }
            }
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
