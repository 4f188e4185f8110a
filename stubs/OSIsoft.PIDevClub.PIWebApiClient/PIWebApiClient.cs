// Stand-in for the PI Web API client library (not served): the client and the controllers the PI
// historian (019) calls (data servers, points, streams, stream sets, asset servers, elements).
// Each call is a real HTTP request to the PI Web API's REST resources, with JSON bodies; a
// parameter left null is not sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using OSIsoft.PIDevClub.PIWebApiClient.Model;

namespace OSIsoft.PIDevClub.PIWebApiClient
{
    /// <summary>
    /// A request the server answered with an error status, or that did not reach it.
    /// </summary>
    public class ApiException : Exception
    {
        public int ErrorCode { get; private set; }

        public ApiException(int errorCode, string message, Exception inner) : base(message, inner)
        {
            ErrorCode = errorCode;
        }
    }

    public class PIWebApiClient
    {
        readonly string baseUrl;
        readonly string authorization;

        public DataServerApi DataServer { get; private set; }
        public PointApi Point { get; private set; }
        public StreamApi Stream { get; private set; }
        public StreamSetApi StreamSet { get; private set; }
        public AssetServerApi AssetServer { get; private set; }
        public ElementApi Element { get; private set; }

        /// <summary>
        /// A client of the PI Web API at baseUrl (e.g. https://server/piwebapi). With a user name
        /// the requests carry Basic credentials; Kerberos (the host's own login) is not offered
        /// here.
        /// </summary>
        public PIWebApiClient(string baseUrl, bool useKerberos, string username, string password)
        {
            this.baseUrl = baseUrl.TrimEnd('/');
            if (username != null)
                authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + (password ?? "")));
            DataServer = new DataServerApi(this);
            Point = new PointApi(this);
            Stream = new StreamApi(this);
            StreamSet = new StreamSetApi(this);
            AssetServer = new AssetServerApi(this);
            Element = new ElementApi(this);
        }

        static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            // Timestamps stay the text the server sent.
            DateParseHandling = DateParseHandling.None
        };

        /// <summary>
        /// Query parameters as name/value pairs; null values are left out, a list gives the name
        /// once per item.
        /// </summary>
        internal static IEnumerable<KeyValuePair<string, string>> Parameters(params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                object value = namesAndValues[i + 1];
                if (value is IEnumerable<string> list)
                {
                    foreach (string item in list)
                        yield return new KeyValuePair<string, string>((string)namesAndValues[i], item);
                }
                else if (value is bool flag)
                    yield return new KeyValuePair<string, string>((string)namesAndValues[i], flag ? "true" : "false");
                else if (value != null)
                    yield return new KeyValuePair<string, string>((string)namesAndValues[i], Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        internal T Call<T>(string method, string resource, IEnumerable<KeyValuePair<string, string>> parameters, object body = null)
        {
            string query = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
            string url = baseUrl + "/" + resource + (query.Length > 0 ? "?" + query : "");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Accept = "application/json";
            if (authorization != null)
                request.Headers[HttpRequestHeader.Authorization] = authorization;
            try
            {
                if (body != null)
                {
                    byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, JsonSettings));
                    request.ContentType = "application/json";
                    request.ContentLength = data.Length;
                    using (System.IO.Stream output = request.GetRequestStream())
                        output.Write(data, 0, data.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string text = reader.ReadToEnd();
                    return string.IsNullOrWhiteSpace(text) ? default(T) : JsonConvert.DeserializeObject<T>(text, JsonSettings);
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                string detail = ex.Message;
                if (response != null)
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                        detail = "Error calling " + resource + ": " + (int)response.StatusCode + " " + reader.ReadToEnd();
                }
                throw new ApiException(response == null ? 0 : (int)response.StatusCode, detail, ex);
            }
        }

        internal static string Escape(string webId)
        {
            return Uri.EscapeDataString(webId);
        }
    }

    /// <summary>A group of calls of one kind of resource, made through the client.</summary>
    public abstract class ApiBase
    {
        internal readonly PIWebApiClient client;

        internal ApiBase(PIWebApiClient client)
        {
            this.client = client;
        }
    }

    public class DataServerApi : ApiBase
    {
        internal DataServerApi(PIWebApiClient client) : base(client)
        {
        }

        public PIItemsDataServer List(string selectedFields, string webIdType)
        {
            return client.Call<PIItemsDataServer>("GET", "dataservers", PIWebApiClient.Parameters("selectedFields", selectedFields, "webIdType", webIdType));
        }

        public PIItemsPoint GetPoints(string webId, int? maxCount, string nameFilter, string selectedFields, int? startIndex, string webIdType)
        {
            return client.Call<PIItemsPoint>("GET", "dataservers/" + PIWebApiClient.Escape(webId) + "/points",
                PIWebApiClient.Parameters("maxCount", maxCount, "nameFilter", nameFilter, "selectedFields", selectedFields, "startIndex", startIndex, "webIdType", webIdType));
        }

        public void CreatePoint(string webId, PIPoint pointDTO, string webIdType)
        {
            client.Call<object>("POST", "dataservers/" + PIWebApiClient.Escape(webId) + "/points", PIWebApiClient.Parameters("webIdType", webIdType), pointDTO);
        }
    }

    public class PointApi : ApiBase
    {
        internal PointApi(PIWebApiClient client) : base(client)
        {
        }

        public PIPoint GetByPath(string path, string selectedFields, string webIdType)
        {
            return client.Call<PIPoint>("GET", "points", PIWebApiClient.Parameters("path", path, "selectedFields", selectedFields, "webIdType", webIdType));
        }
    }

    public class StreamApi : ApiBase
    {
        internal StreamApi(PIWebApiClient client) : base(client)
        {
        }

        static string Resource(string webId, string what)
        {
            return "streams/" + PIWebApiClient.Escape(webId) + "/" + what;
        }

        public PIExtendedTimedValues GetRecorded(string webId, string associations, string boundaryType, string desiredUnits, string endTime, string filterExpression, bool? includeFilteredValues, int? maxCount, string selectedFields, string startTime, string timeZone)
        {
            return client.Call<PIExtendedTimedValues>("GET", Resource(webId, "recorded"), PIWebApiClient.Parameters("associations", associations, "boundaryType", boundaryType,
                "desiredUnits", desiredUnits, "endTime", endTime, "filterExpression", filterExpression, "includeFilteredValues", includeFilteredValues, "maxCount", maxCount,
                "selectedFields", selectedFields, "startTime", startTime, "timeZone", timeZone));
        }

        public PITimedValues GetInterpolated(string webId, string desiredUnits, string endTime, string filterExpression, bool? includeFilteredValues, string interval, string selectedFields, string startTime, string syncTime, string syncTimeBoundaryType, string timeZone)
        {
            return client.Call<PITimedValues>("GET", Resource(webId, "interpolated"), PIWebApiClient.Parameters("desiredUnits", desiredUnits, "endTime", endTime,
                "filterExpression", filterExpression, "includeFilteredValues", includeFilteredValues, "interval", interval, "selectedFields", selectedFields,
                "startTime", startTime, "syncTime", syncTime, "syncTimeBoundaryType", syncTimeBoundaryType, "timeZone", timeZone));
        }

        public PIItemsSummaryValue GetSummary(string webId, string calculationBasis, string endTime, string filterExpression, string sampleInterval, string sampleType, string selectedFields, string startTime, string summaryDuration, List<string> summaryType, string timeType, string timeZone)
        {
            return client.Call<PIItemsSummaryValue>("GET", Resource(webId, "summary"), PIWebApiClient.Parameters("calculationBasis", calculationBasis, "endTime", endTime,
                "filterExpression", filterExpression, "sampleInterval", sampleInterval, "sampleType", sampleType, "selectedFields", selectedFields, "startTime", startTime,
                "summaryDuration", summaryDuration, "summaryType", summaryType, "timeType", timeType, "timeZone", timeZone));
        }

        public PITimedValue GetRecordedAtTime(string webId, string time, string associations, string desiredUnits, string retrievalMode, string selectedFields, string timeZone)
        {
            return client.Call<PITimedValue>("GET", Resource(webId, "recordedattime"), PIWebApiClient.Parameters("time", time, "associations", associations,
                "desiredUnits", desiredUnits, "retrievalMode", retrievalMode, "selectedFields", selectedFields, "timeZone", timeZone));
        }

        public PITimedValue GetEnd(string webId, string desiredUnits, string selectedFields)
        {
            return client.Call<PITimedValue>("GET", Resource(webId, "end"), PIWebApiClient.Parameters("desiredUnits", desiredUnits, "selectedFields", selectedFields));
        }
    }

    public class StreamSetApi : ApiBase
    {
        internal StreamSetApi(PIWebApiClient client) : base(client)
        {
        }

        /// <summary>The recorded values of the attributes of an element (or of an event frame).</summary>
        public PIItemsStreamValues GetRecorded(string webId, string boundaryType, string categoryName, string desiredUnits, string endTime, string filterExpression, int? maxCount, string nameFilter, bool? searchFullHierarchy, string selectedFields, bool? showExcluded, bool? showHidden, string startTime, string templateName, string timeZone, bool? includeFilteredValues, string sortField, string sortOrder)
        {
            return client.Call<PIItemsStreamValues>("GET", "streamsets/" + PIWebApiClient.Escape(webId) + "/recorded", PIWebApiClient.Parameters("boundaryType", boundaryType,
                "categoryName", categoryName, "desiredUnits", desiredUnits, "endTime", endTime, "filterExpression", filterExpression, "maxCount", maxCount, "nameFilter", nameFilter,
                "searchFullHierarchy", searchFullHierarchy, "selectedFields", selectedFields, "showExcluded", showExcluded, "showHidden", showHidden, "startTime", startTime,
                "templateName", templateName, "timeZone", timeZone, "includeFilteredValues", includeFilteredValues, "sortField", sortField, "sortOrder", sortOrder));
        }

        /// <summary>The recorded values of the streams named by their WebIds.</summary>
        public PIItemsStreamValues GetRecordedAdHoc(List<string> webId, string boundaryType, string desiredUnits, string endTime, string filterExpression, int? maxCount, bool? includeFilteredValues, string selectedFields, string sortField, string sortOrder, string startTime, string timeZone)
        {
            return client.Call<PIItemsStreamValues>("GET", "streamsets/recorded", PIWebApiClient.Parameters("webId", webId, "boundaryType", boundaryType, "desiredUnits", desiredUnits,
                "endTime", endTime, "filterExpression", filterExpression, "maxCount", maxCount, "includeFilteredValues", includeFilteredValues, "selectedFields", selectedFields,
                "sortField", sortField, "sortOrder", sortOrder, "startTime", startTime, "timeZone", timeZone));
        }

        /// <summary>Writes the values of several streams in one request.</summary>
        public PIItemsItemsSubstatus UpdateValuesAdHoc(List<PIStreamValues> values, string bufferOption, string updateOption)
        {
            return client.Call<PIItemsItemsSubstatus>("POST", "streamsets/recorded", PIWebApiClient.Parameters("bufferOption", bufferOption, "updateOption", updateOption), values);
        }
    }

    public class AssetServerApi : ApiBase
    {
        internal AssetServerApi(PIWebApiClient client) : base(client)
        {
        }

        public PIItemsAssetServer List(string selectedFields, string webIdType)
        {
            return client.Call<PIItemsAssetServer>("GET", "assetservers", PIWebApiClient.Parameters("selectedFields", selectedFields, "webIdType", webIdType));
        }

        public PIItemsAssetDatabase GetDatabases(string webId, string selectedFields, string webIdType)
        {
            return client.Call<PIItemsAssetDatabase>("GET", "assetservers/" + PIWebApiClient.Escape(webId) + "/assetdatabases",
                PIWebApiClient.Parameters("selectedFields", selectedFields, "webIdType", webIdType));
        }
    }

    public class ElementApi : ApiBase
    {
        internal ElementApi(PIWebApiClient client) : base(client)
        {
        }

        public PIElement GetByPath(string path, string selectedFields, string webIdType)
        {
            return client.Call<PIElement>("GET", "elements", PIWebApiClient.Parameters("path", path, "selectedFields", selectedFields, "webIdType", webIdType));
        }

        public PIItemsAttribute GetAttributes(string webId, string categoryName, int? maxCount, string nameFilter, bool? searchFullHierarchy, string selectedFields, bool? showExcluded, bool? showHidden, string sortField, string sortOrder, int? startIndex, string templateName, string valueType, string webIdType, string associations, string trait)
        {
            return client.Call<PIItemsAttribute>("GET", "elements/" + PIWebApiClient.Escape(webId) + "/attributes", PIWebApiClient.Parameters("categoryName", categoryName,
                "maxCount", maxCount, "nameFilter", nameFilter, "searchFullHierarchy", searchFullHierarchy, "selectedFields", selectedFields, "showExcluded", showExcluded,
                "showHidden", showHidden, "sortField", sortField, "sortOrder", sortOrder, "startIndex", startIndex, "templateName", templateName, "valueType", valueType,
                "webIdType", webIdType, "associations", associations, "trait", trait));
        }
    }
}
